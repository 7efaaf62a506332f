/*
 * Coroutine wait that continues while the predicate holds, for at most timeoutInSeconds.
 */
using System;
using UnityEngine;

class WaitWhileWithTimeout : CustomYieldInstruction
{
    private readonly Func<bool> predicate;
    private float timeRemaining;

    public override bool keepWaiting
    {
        get
        {
            // Unity reads keepWaiting once per frame, so each read uses up that frame's deltaTime.
            // The predicate runs on every read, even after the time has run out.
            timeRemaining -= Time.deltaTime;
            var elapsedTimeReached = timeRemaining > 0;
            var predicateFulfilled = predicate.Invoke();
            return elapsedTimeReached && predicateFulfilled;
        }
    }

    public WaitWhileWithTimeout(Func<bool> predicate, float timeoutInSeconds) {
        this.predicate = predicate;
        timeRemaining = timeoutInSeconds;
    }
}
