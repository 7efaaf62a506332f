/*
 * Inspector values for the air dash: the speed added by a dash, its upward lift, its water cost,
 * and the animation and speed-line visuals.
 */
using System;
using UnityEngine;

[Serializable]
public record AirDashConfig {
    public float dashPower;
    public float lift;
    [Range(0, 10)] public int waterCost;

    [Header("Presentation")]
    [Range(0.01f, 1f)] public float animationDuration = .1f;
    [Range(0, 45)] public float animationAngle = 7;
    public Vector3 speedLinesOffset = Vector3.forward * 0.3f;
    public GameObject speedLinesPrefab;
}
