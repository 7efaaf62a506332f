/*
 * Drives one enemy's life. Start gathers components, finds the object named Player and asks the
 * stats asset for the first AI activity. Update and FixedUpdate then advance that activity,
 * replacing it with whatever each call returns. Outside callers lower health or stun the enemy.
 * Once health reaches zero, the body becomes an inert corpse and drops its pickups. Collision
 * events are passed on to subscribed handlers such as wall sensors.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(IEnemyAnimator))]
public class EnemyController : MonoBehaviour
{
    // Configuration
    public EnemyInfoSo stats;
    public float health;
    public EnemyMemory memory;
    public List<PickupController> pickupsOnDeath = new();
    private readonly Vector3 pickupOffset = Vector3.up * 0.3f;

    // Sound
    public string bulbHurtClipName = "enemy_bulbhead_hurt";
    public string bulbStunClipName = "enemy_bulbhead_stunned";
    public string bulbDeathClipName = "enemy_bulbhead_death";

    // Collisions
    private ISet<ICollisionHandler> collisionHandlers;
    // Audio
    private AudioMixerBehaviour mixer;
    private AudioSource source;

    // Movement Rendering
    private SpriteRenderer spriteRenderer;
    [HideInInspector] public Rigidbody rgBody;
    private BoxCollider boxCollider;
    [HideInInspector] public IEnemyAnimator animator;

    // AI
    private IEnemyAiActivity enemyAi;
    private bool alreadyDied;
    public GameObject Player { get; private set; }

    private void Start()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
        rgBody = GetComponent<Rigidbody>();
        boxCollider = GetComponent<BoxCollider>();
        animator = GetComponent<IEnemyAnimator>();
        mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        source = GetComponent<AudioSource>();

        // Player must be found before GetActivity runs, because activity constructors such as
        // MoveToPlayerActivity read enemy.Player.
        Player = GameObject.Find("Player");
        alreadyDied = false;
        enemyAi = stats.GetActivity(this);

        health = stats.maxHealth;
        memory = new(this);
        collisionHandlers = new HashSet<ICollisionHandler>();
    }

    private void Update()
    {
        // Death is checked in Update, so health may drop below zero for a frame before Die runs;
        // from then on neither Update nor FixedUpdate advances the AI.
        if (health <= 0)
        {
            Die();
            return;
        }
        // Each activity returns itself to keep running or returns another activity to hand over
        // to. The returned one becomes current for the next call.
        enemyAi = enemyAi.OnUpdate();
    }

    private void FixedUpdate()
    {
        if (health <= 0)
        {
            return;
        }
        enemyAi = enemyAi.OnFixedUpdate();
    }

    private void Die()
    {
        // Update calls Die on every frame while health stays at or below zero, so this flag lets
        // the death effects run once.
        if (alreadyDied)
        {
            return;
        }

        mixer.PlaySound(bulbDeathClipName, source);
        animator.SetEnabled(false);

        spriteRenderer.sprite = stats.deadBody;
        // Shrinks the collider to a thin slab near the feet and stops it touching the Player,
        // Enemy and Weapon layers. Freezing X and Z leaves the corpse free only to fall.
        boxCollider.center = new Vector3(0, -1.2f, 0);
        boxCollider.size = new Vector3(.2f, .1f, .2f);
        boxCollider.excludeLayers = LayerMask.GetMask("Player", "Enemy", "Weapon");
        rgBody.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionZ;

        pickupsOnDeath.ForEach(pickup => Instantiate(pickup, transform.position + pickupOffset, Quaternion.identity));

        alreadyDied = true;
    }

    public void AddDamage(float damage)
    {
        // There is no clamp or death check here. A hit that takes health to zero or below is acted
        // on in the next Update.
        health -= damage;
        mixer.PlaySound(bulbHurtClipName, source);
    }

    public void Stun(float duration)
    {
        // The current activity decides what a stun turns it into, and the result replaces it just
        // like a per-frame transition.
        enemyAi = enemyAi.Stun(duration);
        mixer.PlaySound(bulbStunClipName, source);
    }

    public bool IsMoving()
    {
        // True only while the current activity is a MoveToPlayerActivity, so it is false while
        // attacking or stunned.
        return enemyAi is MoveToPlayerActivity;
    }

    public void SubscribeToCollisions(ICollisionHandler newHandler)
    {
        // The handler set ignores a handler that is already present, so repeated subscribe calls
        // have no further effect.
        collisionHandlers.Add(newHandler);
    }

    public void Unsubscribe(ICollisionHandler handler)
    {
        collisionHandlers.Remove(handler);
    }

    private void OnCollisionEnter(Collision other)
    {
        foreach (var handler in collisionHandlers)
        {
            // Every subscribed handler sees every collision and does its own filtering, as
            // HasHitWall does by tag.
            handler.HandleCollisions(other);
        }
    }
}
