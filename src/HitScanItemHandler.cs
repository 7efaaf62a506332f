/*
 * Reports colliders that overlap one trigger area to the active request's callback, once per
 * collider, until TearDown disables the area and forgets the request.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class HitScanItemHandler : MonoBehaviour
{
    private Action<Collider> currentCallback;
    private HitScanRequest currentRequest;

    /// <summary>
    /// Instance IDs of colliders already reported in the current scan. TearDown replaces the set
    /// with an empty one.
    /// </summary>
    private HashSet<int> hits = new HashSet<int>();

    public void SetupHitScan(HitScanRequest request, Action<Collider> callback)
    {
        currentRequest = request;
        currentCallback = callback;
    }

    public void TearDown()
    {
        GetComponent<Collider>().enabled = false;
        ResetInternalState();
    }

    private void ResetInternalState()
    {
        hits = new HashSet<int>();
        currentCallback = null;
        currentRequest = null;
    }

    private void OnTriggerStay(Collider other)
    {
        // OnTriggerStay fires on every physics step while an overlap lasts. Without the recorded
        // IDs, the same target would be reported again and again.
        if (!IsTriggerRelevant(other, currentRequest))
        {
            return;
        }

        hits.Add(other.GetInstanceID());
        currentCallback?.Invoke(other);
    }

    private bool IsTriggerRelevant(Collider other, [NotNullWhen(true)] HitScanRequest? request)
    {
        if (request == null)
        {
            return false;
        }
        var tag = request.tag;
        var hasCorrectTag = tag == null || other.CompareTag(tag);
        // With firstOnly, only the first collider of a scan is reported: if two tagged enemies
        // overlap, the second is rejected because hits already holds one entry. A null tag accepts
        // any collider.
        var notEncounteredBefore = (!request.firstOnly || hits.Count == 0) && !hits.Contains(other.GetInstanceID());

        return hasCorrectTag && notEncounteredBefore;
    }
}
