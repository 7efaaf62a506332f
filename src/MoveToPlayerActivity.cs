/*
 * Chases the player across the ground by applying forces, and stays active until one of its
 * transitions hands over to another activity.
 */
using System.Collections.Generic;
using UnityEngine;

public class MoveToPlayerActivity : IEnemyAiActivity
{
    private readonly Rigidbody enemyRigidbody;
    private readonly Transform enemyTransform;
    private readonly Transform playerTransform;

    private const float c_MaxSpeed = 5f;
    private const float c_Acceleration = 100;

    public IList<(ISensor, IEnemyAiActivity)> Transitions { get; set; }
    public IEnemyAiActivity Next { get; set; }

    public MoveToPlayerActivity(EnemyController enemy)
    {
        enemyTransform = enemy.transform;
        enemyRigidbody = enemy.GetComponent<Rigidbody>();
        playerTransform = enemy.Player.transform;
        Transitions = new List<(ISensor, IEnemyAiActivity)>();
    }

    public IEnemyAiActivity OnFixedUpdate()
    {
        // The target velocity points flat toward the player at up to 5 units per second and
        // shrinks within one unit of the player. The gap to the current velocity, capped at length
        // 1, is scaled to a force of at most 100. For example, with the player 10 units along X
        // and the enemy at rest: desired (5,0,0), gap trimmed to (1,0,0), force (100,0,0).
        Vector3 desiredMovement = (playerTransform.position - enemyTransform.position).Flattened(Vector3.up).Trimmed(1)
            * c_MaxSpeed;
        Vector3 rigidbodyMovementDifference = desiredMovement - enemyRigidbody.velocity;
        Vector3 force = rigidbodyMovementDifference.Trimmed(1) * c_Acceleration;

        enemyRigidbody.AddForce(force);
        return this;
    }

    public IEnemyAiActivity OnUpdate()
    {
        this.CheckTransitions(out IEnemyAiActivity actionToTransitionTo);

        // When the transition check yields no activity, the chase continues.
        return actionToTransitionTo ?? this;
    }

    public void Reset()
    {

    }
}
