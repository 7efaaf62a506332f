/*
 * Entry point for melee hit detection. A request's shape sizes and enables either the front box or
 * the ground disc and routes overlaps to the callback. TearDownHitScan disables both areas and
 * clears their state, and ShootRay casts a single ray from frontalRay.
 */
using System;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class HitScanController : MonoBehaviour
{
    public HitScanItemHandler frontCollider;
    public HitScanItemHandler groundCollider;
    public Transform frontalRay;

    public void SetupHitScan(HitScanRequest request, Action<Collider> callback)
    {
        request.shape.PrepareHitArea(this, request, callback);
    }

    public void TearDownHitScan()
    {
        frontCollider.TearDown();
        groundCollider.TearDown();
    }

    public RaycastHit? ShootRay(float distance)
    {
        var startLocation = frontalRay.position;
        var direction = frontalRay.forward;
        Debug.DrawRay(startLocation, direction * distance, Color.cyan, 1);

        // No layer mask is passed, so Unity's default raycast layers apply. A miss returns null
        // rather than a default hit.
        if (Physics.Raycast(startLocation, direction, out RaycastHit rayCastHit, distance))
        {
            return rayCastHit;
        }

        return null;
    }
}
