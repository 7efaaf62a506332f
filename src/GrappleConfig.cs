/*
 * Inspector values for the grapple: water cost and ray range, the pull's impulse, steady force and
 * velocity damping, and the rope's appearance.
 */
using System;
using UnityEngine;

[Serializable]
public record GrappleConfig {
    [Range(0, 10)] public int waterCost;
    public float distance = 50;

    [Header("Pull behaviour")]
    public float initialForce = 20;
    public float continuousForce = 15;
    [Range(0, 1.5f)] public float dampeningForce = 0.5f;

    [Header("Presentation")]
    public GameObject ropePrefab;
    public Vector3 ropeOriginOffset = new(0.3f, 0.7f, 0.5f);
}
