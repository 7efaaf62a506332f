using System;
using UnityEngine;

/// <summary>
/// Punch damage grows with the player's speed.
/// </summary>
[Serializable]
public record MomentumConfig {
    /// <summary>
    /// Extra multiplier per unit of speed; e.g. 0.1 at 10 units per second doubles the damage.
    /// </summary>
    [Header("Damage")] [Range(0, 1)] public float multiplierPerSpeed = 0.1f;
}
