using System;
using UnityEngine;

/// <summary>
/// Inspector-tuned settings for the ground stomp.
/// </summary>
[Serializable]
public record GroundStompConfig {
    [Range(0, 10)] public int waterCost;

    /// <summary>
    /// Downward speed the player is driven to when the stomp starts.
    /// </summary>
    [Header("Stomp")] public float stompSpeed = 20;
    public float radius = 4;
    public float damage = 30;
    public float stunDurationInSeconds = 1;
}
