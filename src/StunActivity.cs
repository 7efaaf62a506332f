/*
 * Does nothing for a set time, counting down in fixed steps. It returns Next from the first Update
 * after the remaining time drops below zero.
 */
using System.Collections.Generic;
using UnityEngine;

public class StunActivity : IEnemyAiActivity
{
    private float durationDueInSeconds;

    public StunActivity(float durationInSeconds)
    {
        durationDueInSeconds = durationInSeconds;
        Transitions = new List<(ISensor, IEnemyAiActivity)>();
    }

    public IList<(ISensor, IEnemyAiActivity)> Transitions { get; }
    public IEnemyAiActivity Next { get; set; }

    public IEnemyAiActivity OnFixedUpdate()
    {
        durationDueInSeconds -= Time.fixedDeltaTime;
        return this;
    }

    public IEnemyAiActivity OnUpdate()
    {
        if (durationDueInSeconds < 0)
        {
            return Next;
        }
        return this;
    }

    public void Reset()
    {

    }

    public void UpdateDuration(float newDuration)
    {
        // Stacked stuns can only extend the time. With 0.3 left, a new 1 gives 1; with 2 left, a
        // new 1 keeps 2.
        durationDueInSeconds = Mathf.Max(durationDueInSeconds, newDuration);
    }
}
