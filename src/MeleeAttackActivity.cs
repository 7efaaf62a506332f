/*
 * Runs a single enemy swing. Reset starts it with sound and animation, and FixedUpdate counts the
 * delay down. The first Update after the delay runs out applies damage if the player is still
 * within range, then hands over to Next.
 */
using UnityEngine;

public class MeleeAttackActivity : IEnemyAiActivity
{
    private readonly Transform enemyTransform;
    private readonly Transform playerTransform;
    private readonly HealthSystem playerHpSystem;
    private readonly BulbHeadAnimator animator;
    private AudioMixerBehaviour mixer;
    private AudioSource source;

    private readonly float attackRange;
    private readonly float damage;
    private readonly float delayInSeconds;
    private float activeDelay;

    public string bulbSwingClipName = "enemy_bulbhead_swing";
    public string bulbHitClipName = "enemy_bulbhead_hit";

    public MeleeAttackActivity(EnemyController enemy, BulbHeadAnimator animator, float attackRange, float damage, float delayInSeconds)
    {
        mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        source = enemy.GetComponent<AudioSource>();
        this.attackRange = attackRange;
        this.damage = damage;
        this.delayInSeconds = delayInSeconds;
        enemyTransform = enemy.transform;
        playerTransform = enemy.Player.transform;
        playerHpSystem = enemy.Player.GetComponent<HealthSystem>();
        this.animator = animator;
        // Starting below zero means an instance entered without Reset strikes on its first Update.
        activeDelay = -1f;
    }

    public System.Collections.Generic.IList<(ISensor, IEnemyAiActivity)> Transitions { get; set; }
    public IEnemyAiActivity Next { get; set; }

    public IEnemyAiActivity OnFixedUpdate()
    {
        // Counts in fixed steps, so a 0.5 second delay with a 0.02 step ends after 25 steps.
        activeDelay -= Time.fixedDeltaTime;
        return this;
    }

    public IEnemyAiActivity OnUpdate()
    {
        if (activeDelay <= 0)
        {
            TryAttack();
            // Next is reset before it takes over, just as this activity relies on Reset to start
            // its own swing.
            Next?.Reset();
            return Next;
        }

        return this;
    }

    private void TryAttack()
    {
        // Distance is measured in three dimensions at the end of the delay, so a player who leaves
        // attackRange during the swing takes no damage.
        if ((playerTransform.position - enemyTransform.position).magnitude <= attackRange)
        {
            playerHpSystem.EnemyHit(damage);
            mixer.PlaySound(bulbHitClipName, source);
        }
    }

    public void Reset()
    {
        activeDelay = delayInSeconds;
        mixer.PlaySound(bulbSwingClipName, source);
        animator.Attack();
    }
}
