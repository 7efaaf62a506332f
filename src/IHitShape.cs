/*
 * Contract for shapes that prepare a hit-scan area for a request.
 */
using System;
using UnityEngine;

public interface IHitShape
{
    void PrepareHitArea(HitScanController controller, HitScanRequest request, Action<Collider> callback);
}
