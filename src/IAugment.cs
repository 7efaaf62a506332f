using UnityEngine;

/// <summary>
/// An unlocked ability; AugmentSystem forwards the player's callbacks to it while there is water.
/// </summary>
public interface IAugment
{
    void OnUpdate();
    void OnFixedUpdate();

    /// <summary>
    /// Punch damage multiplier; AugmentSystem multiplies the ones of every augment, so 1 changes
    /// nothing.
    /// </summary>
    public float OnPunchHit(EnemyController enemy) => 1f;

    public void OnCollision(Collision other) { }

    public void OnCollisionLeave(Collision other) { }
}
