/*
 * Moves seeds between inventory and mutation slots with a two-click selection. The first click
 * marks a slot; the second cancels, is rejected, or moves the seed. The constructor empties every
 * slot and then fills them from the saved lists. GetInventory and GetMutationSeeds read the slot
 * contents back in the same shapes.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class SlotInteractionHandler
{
    /// <summary>
    /// The slot from the first click, or null when no selection is pending.
    /// </summary>
    private SeedSlot lastSelected;
    private readonly MutationSlot[] mutationSlots;
    private readonly InventorySlot[] inventorySlots;

    public SlotInteractionHandler
        (InventorySlot[] inventorySlots, MutationSlot[] mutationSlots, 
        List<SeedEnum> seedsInInventory, IDictionary<MutationSlotEnum, SeedEnum> seedsInMutations)
    {
        this.inventorySlots = inventorySlots;
        this.mutationSlots = mutationSlots;
        this.ClearSlots();
        this.LoadSlots(seedsInInventory, seedsInMutations);
    }

    void ClearSlots()
    {
        foreach (var slot in inventorySlots)
        {
            slot.RemoveSeed();
        }

        foreach (var slot in mutationSlots)
        {
            slot.RemoveSeed();
        }
    }

    void LoadSlots(List<SeedEnum> seedsInInventory, IDictionary<MutationSlotEnum, SeedEnum> seedsInMutations)
    {
        // Seeds beyond the number of inventory slots are not placed.
        for (int i = 0; i < seedsInInventory.Count && i < inventorySlots.Length; i++)
        {
            inventorySlots[i].SetSlot(seedsInInventory[i]);
        }

        foreach (var kv in seedsInMutations)
        {
            // Entries with no slot for that mutation position are skipped.
            var mutationSlot = mutationSlots.FirstOrDefault(m => m.mutationSlot == kv.Key);
            if (mutationSlot != null)
            {
                mutationSlot.SetSlot(kv.Value);
            }
        }
    }

    /// <summary>
    /// After a second click, every path clears both highlights and lastSelected, so the pair of
    /// clicks ends with nothing selected.
    /// </summary>
    public void SelectSlot(SeedSlot clicked)
    {
        Debug.Log("[SlotInteractionHandler] Clicked: " + clicked.name);

		if (this.lastSelected == null)
		{
			this.lastSelected = clicked;
			clicked.Select(true);
			return;
		}

		if (lastSelected == clicked)
		{
			clicked.Select(false);
			lastSelected = null;
			return;
		}

		// Any pair that involves at least one mutation slot continues, including mutation to
		// mutation.
		bool isFromMutation = lastSelected is MutationSlot;
		bool isToMutation = clicked is MutationSlot;

		if (!isFromMutation && !isToMutation)
		{
			Debug.Log("[SlotInteractionHandler] Ignored: Inventory ↔ Inventory not allowed.");
			lastSelected.Select(false);
			clicked.Select(false);
			lastSelected = null;
			return;
		}

		SeedEnum? seedFrom = lastSelected.GetSeed();
		SeedEnum? seedTo = clicked.GetSeed();

		// Ak je cieľový slot mutation a už má seed, nech to zostane
		if (seedTo.HasValue && isToMutation)
		{
			Debug.Log("[SlotInteractionHandler] Target mutation already has a seed.");
			lastSelected.Select(false);
			clicked.Select(false);
			lastSelected = null;
			return;
		}

		// An empty target takes the source's seed, or stays empty if the source was empty, and the
		// source is then cleared. An inventory target that already holds a seed leaves both slots
		// unchanged.
		if (!seedTo.HasValue)
		{
			clicked.SetSlotIfSeed(seedFrom);
			lastSelected.RemoveSeed();
		}

		lastSelected.Select(false);
		clicked.Select(false);
		lastSelected = null;
    }

    public List<SeedEnum> GetInventory()
    {
        // Empty slots are dropped, so positions compact: slots holding A, nothing, B give [A, B],
        // and reloading puts B in the second slot.
        return inventorySlots
            .Select(slot => slot.GetSeed())
            .Where(seed => seed != null)
            .Select(seed => seed.Value)
            .ToList();
    }

    public Dictionary<MutationSlotEnum, SeedEnum> GetMutationSeeds()
    {
        // ToDictionary throws if two slots share the same mutationSlot value.
        return mutationSlots
            .Where(slot => slot.GetSeed() != null)
            .ToDictionary(slot => slot.mutationSlot, slot => slot.GetSeed().Value);
    }
}
