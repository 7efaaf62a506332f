/*
 * Sensor that reports true only when the player is within the set distance with no obstruction and
 * roughly in front of the enemy.
 */
using UnityEngine;

public class CanSeePlayerInFrontSensor : ISensor
{
    private readonly float maximumDistance;
    private readonly EnemyController enemy;
    private readonly int raycastMask;

    public CanSeePlayerInFrontSensor(EnemyController enemy, float distance)
    {
        this.enemy = enemy;
        maximumDistance = distance;
        raycastMask = LayerMask.GetMask("Default", "Player");
    }

    public bool CheckSensor()
    {
        Vector3 enemyPosition = enemy.transform.position;
        Vector3 playerDirection = enemy.Player.transform.position - enemyPosition;
        // The ray stops at the first Default or Player collider, so a wall in between fails the
        // Player tag check below.
        if (!Physics.Raycast(enemyPosition, playerDirection, out RaycastHit hitInfo, maximumDistance, raycastMask))
        {
            return false;
        }

        if (!hitInfo.transform.CompareTag("Player"))
        {
            return false;
        }

        Vector3 enemyDirection = enemy.transform.TransformDirection(Vector3.forward);
        // A dot of 0.5 or more puts the player within 60 degrees of the enemy's forward axis. The
        // direction keeps its vertical part, so a height difference lowers the dot.
        return Vector3.Dot(playerDirection.normalized, enemyDirection) >= 0.5f;
    }
}
