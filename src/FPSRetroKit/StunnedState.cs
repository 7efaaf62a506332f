/*
 * Holds an enemy stunned. SetStun stores its NavMesh destination in lastKnownPosition and disables
 * the agent. UpdateActions counts the time down each frame, and at expiry it re-enables the agent
 * and sets the patrol state as current. The other transitions do nothing.
 */
using System;
using UnityEngine;
using UnityEngine.AI;

namespace FPSRetroKit
{
    public class StunnedState : IEnemyAI
    {
        private readonly EnemyStates enemy;
        
        private float activeStunDuration;
        private float cachedSpeed;

        public StunnedState(EnemyStates enemy)
        {
            this.enemy = enemy;
            // A negative value means no stun is active.
            activeStunDuration = -1.0f;
        }

        public void SetStun(float duration)
        {
            var wasAlreadyStunned = activeStunDuration > 0.0f;
            // A new stun can only lengthen the current one: stunning for 1s while 3s remain leaves
            // 3s.
            activeStunDuration = Math.Max(duration, activeStunDuration);
            if (!wasAlreadyStunned)
            {
                // Only the first stun saves the destination, because the agent is disabled
                // afterwards.
                enemy.lastKnownPosition = enemy.navMeshAgent.destination;
                enemy.navMeshAgent.enabled = false;
            }
        }

        private void Recover()
        {
            enemy.navMeshAgent.enabled = true;
        }

        public void UpdateActions()
        {
            activeStunDuration -= Time.deltaTime;
            if (activeStunDuration < 0.0f)
            {
                ToPatrolState();
            }
        }

        public void OnTriggerEnter(Collider enemy)
        {
        }

        public void ToPatrolState()
        {
            Recover();
            enemy.currentState = enemy.patrolState;
        }

        public void ToAttackState()
        {
        }

        public void ToAlertState()
        {
        }

        public void ToChaseState()
        {
        }
    }
}
