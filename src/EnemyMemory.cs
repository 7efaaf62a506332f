/*
 * Per-enemy state. lockedOnPosition starts as the enemy's local position at the moment
 * EnemyController.Start creates it.
 */
using UnityEngine;

public record EnemyMemory
{
    public Vector3 lockedOnPosition;

    public EnemyMemory(EnemyController enemy)
    {
        lockedOnPosition = enemy.transform.localPosition;
    }
}
