/*
 * Serializable record tying a seed and a mutation slot to a list of augments.
 */
using System.Collections.Generic;

[System.Serializable]
public record SeedSlotAugmentMapping
{
    public SeedEnum seed;
    public MutationSlotEnum slot;
    public List<AugmentEnum> augments;
}
