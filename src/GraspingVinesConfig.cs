/*
 * Inspector values for the vine pull: water cost, ray range and the distance that ends the pull,
 * the impulse, steady and correction forces, then the timeout, stun and cooldown durations, and
 * the rope's visuals.
 */
using System;
using UnityEngine;

[Serializable]
public record GraspingVinesConfig {
    [Range(0, 10)] public int waterCost;
    
    [Header("Pull configuration")]
    public float maxPullDistance;
    public float endPullDistance;
    public float continuousPullStrength;
    public float initialFlickStrength;
    public float correctionStrength;

    [Header("Timings")]
    public float timeoutInSeconds;
    public float stunDurationInSeconds;
    public float coolDownInSeconds;
    
    [Header("Presentation")]
    public GameObject ropePrefab;
    public Vector3 ropeOriginOffset = new(0.3f, 0.7f, 0.5f);
}
