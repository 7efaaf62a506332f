/*
 * Pickup that any player can collect; it adds its seed to the player's InventorySystem, which also
 * updates the seed icon.
 */
using UnityEngine;
using UnityEngine.UI;

[RequireComponent(typeof(SpriteRenderer))]
public class SeedPickup : PickupController
{
    public SeedEnum seed;
    public SeedVisualDatabase visualDatabase;

    void Start()
    {
    }

    protected override bool IsEligibleForPickup(GameObject player)
    {
        return true;
    }

    protected override void OnPickup(GameObject player)
    {
        player.GetComponent<InventorySystem>().AddSeed(seed);
        Destroy(gameObject);
    }
}
