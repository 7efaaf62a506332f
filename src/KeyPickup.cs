/*
 * Pickup that any player can collect; it adds its key to the player's InventorySystem.
 */
using UnityEngine;

public class KeyPickup : PickupController
{
    public KeyEnum key;

    protected override bool IsEligibleForPickup(GameObject player)
    {
        return true;
    }

    protected override void OnPickup(GameObject player)
    {
        player.GetComponent<InventorySystem>().AddKey(key);
    }
}
