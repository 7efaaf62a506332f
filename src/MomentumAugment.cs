using UnityEngine;

/// <summary>
/// Scales punch damage with the player's speed; has no per-frame behaviour.
/// </summary>
public class MomentumAugment : IAugment {
    private readonly Rigidbody rigidbody;
    private readonly MomentumConfig config;

    public MomentumAugment(GameObject player, MomentumConfig config) {
        rigidbody = player.GetComponent<Rigidbody>();
        this.config = config;
    }

    public void OnUpdate() { }
    public void OnFixedUpdate() { }

    public float OnPunchHit(EnemyController enemy) {
        // Standing still gives 1, which leaves the product in AugmentSystem unchanged.
        return 1 + rigidbody.velocity.magnitude * config.multiplierPerSpeed;
    }
}
