/*
 * Contract for enemy AI states: per-frame actions, trigger contact and moves to four other states.
 */
using UnityEngine;

namespace FPSRetroKit
{
    public interface IEnemyAI
    {
        void UpdateActions();
        void OnTriggerEnter(Collider enemy);

        void ToPatrolState();
        void ToAttackState();
        void ToAlertState();
        void ToChaseState();
    }
}
