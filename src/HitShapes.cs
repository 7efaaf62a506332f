/*
 * A HitScanRequest bundles a hit shape, an optional tag filter and the first-only flag. Each shape
 * resizes one of the controller's trigger objects, enables its collider and passes the request and
 * callback on to that object's handler.
 */
using System;
using UnityEngine;

public class HitScanRequest
{
    public readonly IHitShape shape;
    public readonly string? tag;
    public readonly bool firstOnly;

    public HitScanRequest(IHitShape shape, string? tag, bool firstOnly = true)
    {
        this.shape = shape;
        this.tag = tag;
        this.firstOnly = firstOnly;
    }
}

public class FrontalShape : IHitShape
{
    private readonly float height;
    private readonly float width;
    private readonly float depth;

    public FrontalShape(float height, float width, float depth)
    {
        this.height = height;
        this.width = width;
        this.depth = depth;
    }

    public void PrepareHitArea(HitScanController controller, HitScanRequest request, Action<Collider> callback)
    {
        var box = controller.frontCollider.GetComponent<BoxCollider>();
        // Scales the front collider's own transform, so the box's local size is multiplied by
        // these width, height and depth values.
        box.transform.localScale = new Vector3(width, height, depth);
        box.enabled = true;
        controller.frontCollider.SetupHitScan(request, callback);
    }
}

public class GroundShape : IHitShape
{
    private readonly float radius;

    public GroundShape(float radius)
    {
        this.radius = radius;
    }

    public void PrepareHitArea(HitScanController controller, HitScanRequest request, Action<Collider> callback)
    {
        var mesh = controller.groundCollider.GetComponent<MeshCollider>();
        // Sets X and Z to the diameter and keeps a thin 0.2 height. For example, a radius of 1.5
        // gives a scale of (3, 0.2, 3).
        mesh.transform.localScale = new Vector3(2 * radius, .2f, 2 * radius);
        mesh.enabled = true;
        controller.groundCollider.SetupHitScan(request, callback);
    }
}
