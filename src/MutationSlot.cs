/*
 * Seed slot bound to one mutation position. It forwards clicks to the inventory system and shows a
 * description of the held seed taken from the info database.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class MutationSlot : SeedSlot
{
    public MutationSlotEnum mutationSlot;
    public List<AugmentEnum> testAugmentsIfNeeded;

    [Header("UI Info")]
    public TextMeshProUGUI descriptionText;
    public SeedMutationInfoDatabase mutationInfoDB;

    public IEnumerable<AugmentEnum> GetMutation()
    {
        // Empty while no seed is held; otherwise yields the inspector list testAugmentsIfNeeded,
        // whatever the seed is.
        return this.seedInSlot is null ? Enumerable.Empty<AugmentEnum>() : this.testAugmentsIfNeeded;
    }

    public void OnClick()
    {
        this.inventorySystem.SelectSlot(this);
    }

    public override void SetSlot(SeedEnum seed)
    {
        base.SetSlot(seed);

        // Display helper text
        if (mutationInfoDB && descriptionText)
        {
            // The database returns an empty string when it has no entry for this seed and slot,
            // which blanks the text.
            string info = mutationInfoDB.GetInfo(seed, this.mutationSlot);
            descriptionText.text = info;
        }
    }

    public override void RemoveSeed()
    {
        base.RemoveSeed();
        if(descriptionText != null)
        {
            descriptionText.text = "";
        }
    }
}
