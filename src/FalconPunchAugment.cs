/*
 * Scales punch damage by the configured multiplier only while the MoveSystem reports the player
 * off the ground. Grounded hits return 1, which leaves AugmentSystem's product unchanged.
 */
using UnityEngine;

public class FalconPunchAugment : IAugment {
    private readonly MoveSystem moveSystem;
    private readonly FalconPunchConfig config;

    public FalconPunchAugment(GameObject player, FalconPunchConfig config) {
        moveSystem = player.GetComponent<MoveSystem>();
        this.config = config;
    }

    public void OnUpdate() { }
    public void OnFixedUpdate() { }

    public float OnPunchHit(EnemyController enemy) {
        bool isPlayerInAir = !moveSystem.IsGrounded();
        float effectiveMultiplier = isPlayerInAir ? config.multiplier : 1;
        if (isPlayerInAir) Debug.Log("Falcon punch: effective mult:" + effectiveMultiplier);

        return effectiveMultiplier;
    }
}
