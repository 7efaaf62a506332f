/*
 * Serializable pairing of a seed with its sprite for inspector lists.
 */
using UnityEngine;

[System.Serializable]
public record SeedEntry
{
    public SeedEnum seed;
    public Sprite sprite;
}
