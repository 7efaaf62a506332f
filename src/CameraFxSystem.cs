/*
 * Rotates cameraHolder's local rotation over time, either as a timed random shake or as one
 * rotation to a target. Both entry points wait until cameraLock is free and then hold it for the
 * whole motion, so only one runs at a time. A priority rotation skips that wait and first stops
 * the coroutines started on this component. All motion goes through RotateTowards, which
 * interpolates from the current local rotation and snaps to the destination at the end.
 */
using System;
using System.Collections;
using UnityEngine;

public class CameraFxSystem : MonoBehaviour
{
    public readonly FrameLock cameraLock = new FrameLock();
    private const float c_AlmostInstant = 0.02f;
    
    public Transform cameraHolder;
    public Transform actualCamera;

    public IEnumerator ShakeCamera(float duration, float amplitude, float frequency)
    {
        yield return new WaitWhile(() => cameraLock.IsLocked);
        using var rentedLock = cameraLock.Lock();
        var shakeRoutine = StartCoroutine(ShakeEndlesslyWithFrequency(amplitude, frequency));
        yield return new WaitForSeconds(duration);
        StopCoroutine(shakeRoutine);
        // Returns the holder to identity quickly, because the stopped shake leaves it at some
        // random point partway through a lerp.
        yield return RotateTowards(Quaternion.identity, c_AlmostInstant);
    }

    private IEnumerator ShakeEndlesslyWithFrequency(float magnitude, float frequency)
    {
        // For example, a frequency of 4 gives 0.25 s for each shake leg.
        var singleShakeDuration = 1f / frequency;
        while (true) yield return ShakeToNewPoint(magnitude, singleShakeDuration);
    }

    private IEnumerator ShakeToNewPoint(float magnitude, float shakeDuration)
    {
        var endRotation = Quaternion.Euler(UnityEngine.Random.onUnitSphere * magnitude);
        yield return RotateTowards(endRotation, shakeDuration);
    }

    private IEnumerator RotateTowards(Quaternion destination, float duration)
    {
        var startingRotation = cameraHolder.localRotation;
        var progress = 0f;
        while (progress < duration)
        {
            progress += Time.deltaTime;
            var alpha = progress / duration;
            cameraHolder.localRotation = Quaternion.Lerp(startingRotation, destination, alpha);
            yield return null;
        }
        cameraHolder.localRotation = destination;
    }
    
    public void StartRotateCamera(Quaternion destination, float duration, bool priority = false)
    {
        if (priority)
            StopAllCoroutines();
        StartCoroutine(RotateCameraCoroutine(destination, duration, priority));
    }

    private IEnumerator RotateCameraCoroutine(Quaternion destination, float duration, bool priority = false)
    {
        if (!priority)
            yield return new WaitWhile(() => cameraLock.IsLocked);
        using var rentedLock = cameraLock.Lock();
        yield return RotateTowards(destination, duration);
    }
}
