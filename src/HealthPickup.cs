/*
 * Health pickup that can be collected only while the player is below max health, within a small
 * float margin; it adds healthBonus through HealthSystem.
 */
using UnityEngine;

public class HealthPickup : PickupController
{
    private const float c_Epsilon = 0.001f;

    public float healthBonus = 20f;

    protected override bool IsEligibleForPickup(GameObject player)
    {
        HealthSystem health = player.GetComponent<HealthSystem>();
        return health.health < health.maxHealth - c_Epsilon;
    }

    protected override void OnPickup(GameObject player)
    {
        player.GetComponent<HealthSystem>().AddHealth(healthBonus);
    }
}
