/*
 * Two-phase speed sensor. It first waits for the rigidbody to reach activationThreshold, then
 * reports true once speed falls to slowThreshold or below.
 */
using UnityEngine;

public class HasSlowedDown : ISensor
{
    private readonly Rigidbody enemyRigidbody;
    private readonly float activationThreshold;
    private readonly float slowThreshold;
    private bool isActive;

    public HasSlowedDown(EnemyController enemy, float activationThreshold, float slowThreshold)
    {
        enemyRigidbody = enemy.rgBody;
        this.activationThreshold = activationThreshold;
        this.slowThreshold = slowThreshold;
        isActive = false;
    }

    public bool CheckSensor()
    {
        if (!isActive)
        {
            // The call that arms the sensor still returns false. For example, with thresholds 4
            // and 1, a speed of 4.2 arms it and a later 0.8 returns true.
            isActive = enemyRigidbody.velocity.magnitude >= activationThreshold;
            return false;
        }
        else
        {
            return enemyRigidbody.velocity.magnitude <= slowThreshold;
        }
    }

    public void Reset()
    {
        isActive = false;
    }
}
