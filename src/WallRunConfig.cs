using System;
using UnityEngine;

/// <summary>
/// Inspector-tuned settings for running along walls.
/// </summary>
[Serializable]
public record WallRunConfig {
    /// <summary>
    /// Share of gravity countered while on a wall; 1 means the player does not fall at all.
    /// </summary>
    [Header("Wall run")] [Range(0, 1)] public float gravityCounter = 1;
}
