/*
 * Scene component that maps seed types to the sprites used by slot images.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

[System.Serializable]
public class SeedVisual
{
    public SeedEnum seedType;
    public Sprite sprite;
}

public class SeedVisualDatabase : MonoBehaviour
{
    public List<SeedVisual> visuals;

    public Sprite GetSprite(SeedEnum seed)
    {
        // Returns the sprite of the first matching entry, or null when no entry exists.
        var visual = visuals.FirstOrDefault(v => v.seedType == seed);
        return visual?.sprite;
    }
}
