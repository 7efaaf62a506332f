using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InventoryManager : MonoBehaviour
{

    public List<SeedEntry> seedConfig;

    public List<SeedSlotAugmentMapping> seedSlotAugmentMapping;


    /// <summary>
    /// Gets the config entry linked to a given seed.
    /// Throws if the seed is not present.
    /// </summary>
    public SeedEntry GetEntry(SeedEnum seed)
    {
        // FirstOrDefault can be returned if we want to return null for no entry
        return seedConfig.First(cfg => cfg.seed == seed);
    }

    public IEnumerable<AugmentEnum> GetAugments(SeedEnum seed, MutationSlotEnum slot)
    {
        var mapping = seedSlotAugmentMapping
            .FirstOrDefault(map => map.seed == seed && map.slot == slot);

        var effectiveAugments = mapping?.augments;

        // A missing mapping or a null augments list both yield an empty sequence.
        return effectiveAugments ?? Enumerable.Empty<AugmentEnum>();

    }
}
