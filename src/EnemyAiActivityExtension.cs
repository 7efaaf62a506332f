using System.Collections.Generic;

/// <summary>
/// Moves an enemy's AI from one activity to the next: through the transitions' sensors, or into a
/// stun.
/// </summary>
public static class EnemyAiActivityExtension
{
    /// <summary>
    /// Gives the target of the first transition whose sensor fires, reset and with its own sensors
    /// reset, after the leaving activity's sensors are disabled; null when none fires.
    /// </summary>
    public static void CheckTransitions(this IEnemyAiActivity activity, out IEnemyAiActivity next)
    {
        next = null;
        foreach (var (sensor, target) in activity.Transitions)
        {
            if (!sensor.CheckSensor()) continue;

            foreach (var (leavingSensor, _) in activity.Transitions) leavingSensor.Disable();
            foreach (var (arrivingSensor, _) in target.Transitions) arrivingSensor.Reset();
            target.Reset();
            next = target;
            return;
        }
    }

    /// <summary>
    /// Puts the activity on hold for the duration; a running stun is only lengthened.
    /// </summary>
    public static IEnemyAiActivity Stun(this IEnemyAiActivity activity, float duration)
    {
        if (activity is StunActivity stun)
        {
            stun.UpdateDuration(duration);
            return stun;
        }

        return new StunActivity(duration) { Next = activity };
    }
}
