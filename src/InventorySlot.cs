/*
 * Seed slot whose click asks the inventory system to select it.
 */
using UnityEngine;

public class InventorySlot : SeedSlot
{
    public void OnClick()
    {
        this.inventorySystem.SelectSlot(this);
    }
}
