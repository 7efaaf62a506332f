/*
 * Line-of-sight check from enemy to player with no facing requirement: it is true only when the
 * first Default or Player collider hit within the distance is tagged Player.
 */
using UnityEngine;

public class CanSeePlayerSensor : ISensor
{
    private readonly float maximumDistance;
    private readonly EnemyController enemy;
    private readonly int raycastMask;

    public CanSeePlayerSensor(EnemyController enemy, float distance)
    {
        this.enemy = enemy;
        maximumDistance = distance;
        raycastMask = LayerMask.GetMask("Default", "Player");
    }

    public bool CheckSensor()
    {
        Vector3 enemyPosition = enemy.transform.position;
        Vector3 direction = enemy.Player.transform.position - enemyPosition;
        if (!Physics.Raycast(enemyPosition, direction, out RaycastHit hitInfo, maximumDistance, raycastMask))
        {
            return false;
        }
        var canSeePlayer = hitInfo.transform.CompareTag("Player");
        if (canSeePlayer)
        {
            // Draws the ray in the Scene view for one second on each successful check.
            Debug.DrawRay(enemyPosition, direction, Color.red, 1f);
        }
        return canSeePlayer;
    }
}
