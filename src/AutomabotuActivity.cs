using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Automabotu's idle activity. It builds the graph from the stats: seeing the player in front
/// starts the charge-up, a finished charge-up dashes at the player, and hitting a wall or slowing
/// down ends the dash back in idle.
/// </summary>
public class AutomabotuActivity : IEnemyAiActivity
{
    /// <summary>
    /// The dash counts as slowed once its speed, after reaching this share of the impulse, falls
    /// to c_SlowSpeed.
    /// </summary>
    private const float c_ActivationShare = 0.25f;
    private const float c_SlowSpeed = 1f;

    /// <summary>
    /// The clip the activity starts with: idle here, the charge-up for the activity the idle
    /// leads to. Both wait on their sensors alone.
    /// </summary>
    private readonly Action startClip;

    public IList<(ISensor, IEnemyAiActivity)> Transitions { get; }
    public IEnemyAiActivity Next { get; set; }

    public AutomabotuActivity(EnemyController enemy, AutomabotuStatsSO stats, AutomabotuAnimator animator)
        : this(animator.Idle)
    {
        var chargeUp = new AutomabotuActivity(animator.ChargeUp);
        var dash = new DashActivity(enemy, stats, animator);

        Transitions.Add((new CanSeePlayerInFrontSensor(enemy, stats.visionRange), chargeUp));
        chargeUp.Transitions.Add((new ChargeUpFinished(animator), dash));
        dash.Transitions.Add((new HasHitWall(enemy), this));
        dash.Transitions.Add((new HasSlowedDown(enemy, stats.chargeImpulse * c_ActivationShare, c_SlowSpeed), this));
    }

    private AutomabotuActivity(Action startClip)
    {
        this.startClip = startClip;
        Transitions = new List<(ISensor, IEnemyAiActivity)>();
    }

    public IEnemyAiActivity OnFixedUpdate()
    {
        return this;
    }

    public IEnemyAiActivity OnUpdate()
    {
        this.CheckTransitions(out IEnemyAiActivity next);
        return next ?? this;
    }

    public void Reset()
    {
        startClip();
    }

    /// <summary>
    /// Passes once the animator has left its charge-up state, also when the clip ended during a stun.
    /// </summary>
    private class ChargeUpFinished : ISensor
    {
        private readonly AutomabotuAnimator animator;

        public ChargeUpFinished(AutomabotuAnimator animator)
        {
            this.animator = animator;
        }

        public bool CheckSensor() => animator.GetState() is not AbChargeUpState;
    }

    /// <summary>
    /// One impulse toward the player; the player within range is hurt once a dash.
    /// </summary>
    private class DashActivity : IEnemyAiActivity
    {
        private readonly Rigidbody enemyRigidbody;
        private readonly Transform enemyTransform;
        private readonly Transform playerTransform;
        private readonly HealthSystem playerHpSystem;
        private readonly AutomabotuStatsSO stats;
        private readonly AutomabotuAnimator animator;
        private bool hasHitPlayer;

        public DashActivity(EnemyController enemy, AutomabotuStatsSO stats, AutomabotuAnimator animator)
        {
            enemyRigidbody = enemy.rgBody;
            enemyTransform = enemy.transform;
            playerTransform = enemy.Player.transform;
            playerHpSystem = enemy.Player.GetComponent<HealthSystem>();
            this.stats = stats;
            this.animator = animator;
            Transitions = new List<(ISensor, IEnemyAiActivity)>();
        }

        public IList<(ISensor, IEnemyAiActivity)> Transitions { get; }
        public IEnemyAiActivity Next { get; set; }

        public IEnemyAiActivity OnFixedUpdate() => this;

        public IEnemyAiActivity OnUpdate()
        {
            if (!hasHitPlayer && (playerTransform.position - enemyTransform.position).magnitude <= stats.range)
            {
                playerHpSystem.EnemyHit(stats.damage);
                hasHitPlayer = true;
            }

            this.CheckTransitions(out IEnemyAiActivity next);
            return next ?? this;
        }

        public void Reset()
        {
            hasHitPlayer = false;
            // Flattened so the dash runs along the ground.
            Vector3 direction = (playerTransform.position - enemyTransform.position).Flattened(Vector3.up).normalized;
            enemyRigidbody.AddForce(direction * stats.chargeImpulse, ForceMode.Impulse);
            animator.Attack();
        }
    }
}
