/*
 * Water pickup that can be collected only while the player's WaterSystem holds under 10 water; it
 * then adds waterBonus.
 */
using UnityEngine;

public class WaterPickup : PickupController
{
    public int waterBonus = 1;

    protected override bool IsEligibleForPickup(GameObject player)
    {
        return player.GetComponent<WaterSystem>().CurrentWater < 10;
    }

    protected override void OnPickup(GameObject player)
    {
        player.GetComponent<WaterSystem>().AddWater(waterBonus);
    }
}
