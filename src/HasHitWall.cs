/*
 * Sensor that latches true after the enemy collides with anything tagged Environment.
 */
using UnityEngine;

public class HasHitWall : ISensor, ICollisionHandler
{
    private bool hasHitWall;

    private readonly EnemyController enemy;

    public HasHitWall(EnemyController enemy)
    {
        this.enemy = enemy;
        hasHitWall = false;
    }

    public bool CheckSensor()
    {
        return hasHitWall;
    }

    public void HandleCollisions(Collision col)
    {
        if (col.collider.CompareTag("Environment"))
        {
            hasHitWall = true;
        }
    }

    /// <summary>
    /// Subscribing happens here rather than in the constructor, so the sensor only hears collisions
    /// after its first Reset. Disable stops further updates but keeps the last value.
    /// </summary>
    public void Reset()
    {
        enemy.SubscribeToCollisions(this);
        hasHitWall = false;
    }

    public void Disable()
    {
        enemy.Unsubscribe(this);
    }
}
