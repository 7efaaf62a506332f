/*
 * Runs the player's melee attacks: a chargeable punch and a kick. Update starts a Punch or Kick
 * coroutine on a key press unless a lock is held. Punch holds punchLock through Charge, which
 * holds chargeLock while the melee key stays down and FixedUpdate accumulates charge time;
 * ReleasePunch then plays the animation and opens a hit scan. Kick holds kickLock and punchLock
 * together, so no attack can start during it, and keeps kickLock through kickCoolDown.
 * PunchIsLanding, KickIsLanding and PunchIsFinished set the flags the coroutines wait on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Timers;
using UnityEngine;

[RequireComponent(typeof(AudioSource))]
[RequireComponent(typeof(PlayerAnimator))]
[RequireComponent(typeof(AugmentSystem))]
public class WeaponController : MonoBehaviour
{

    public GameObject particlePrefab;


    public string punchHitClipName = "punch_hit";
    public string punchClipName = "punch";
    public string kickClipName = "player_kick_swing";

    [Space(5)]
    [Header("Punch config")]
    public float height = 1.5f;
    public float width = 1.5f;
    public float depth = 2;

    [Space(5)]
    public float punchDamage = 20f;
    public float chargeDuration = 2.0f;
    public float extraDamageMultiplier = 1f;
    public readonly FrameLock punchLock = new();
    private readonly FrameLock chargeLock = new();

    [Space(5)]
    [Header("Kick config")]
    public float kickDamage;
    public float kickDistance;
    public float kickStunDuration;
    public float kickCoolDown;
    public float kickUpForce;
    public float kickBackForce;
    readonly FrameLock kickLock = new();

    private AudioSource source;
    private AudioMixerBehaviour mixerBehaviour;
    private ParticleSystem particleInstance;

    private InputManager inputManager;

    private PlayerAnimator animator;

    [HideInInspector]
    public AugmentSystem augmentSystem;

    private HitScanController hitScanner;
    private bool isPunchDamaging;
    private bool isKicking;
    private float currentChargeDuration;

    private void Start()
    {
        hitScanner = GetComponentInChildren<HitScanController>();
        source = GetComponent<AudioSource>();
        mixerBehaviour = ServiceLocatorSingleton.Instance.GetAudioMixer();
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        animator = GetComponent<PlayerAnimator>();
        augmentSystem = GetComponent<AugmentSystem>();
        currentChargeDuration = 0f;
    }

    void Update()
    {
        if (inputManager.GetKeyDown(ActionKey.Melee))
        {
            // A press while punchLock is held is ignored, not queued.
            if (!punchLock.IsLocked)
            {
                    StartCoroutine(Punch());
            } 
        }

        if (inputManager.GetKeyDown(ActionKey.Kick))
        {
            if (!kickLock.IsLocked)
            {
                // A kick cannot start during a punch, because Punch holds punchLock until it ends.
                if (!punchLock.IsLocked)
                {
                    StartCoroutine(Kick());
                }
            }
        }
    }

    private void FixedUpdate()
    {

        if (chargeLock.IsLocked)
        {
            // Charge time grows in fixed steps, so its resolution is Time.fixedDeltaTime.
            currentChargeDuration += Time.fixedDeltaTime;
        }
    }

    private IEnumerator Punch()
    {
        using (punchLock.Lock())
        {
            yield return Charge();

            // A 1 s hold with chargeDuration 2 gives 0.5, and a 3 s hold gives 1.5. The ratio
            // stays unclamped here, so Release still sees a full charge.
            float chargeRatio = currentChargeDuration / chargeDuration;

            yield return ReleasePunch(chargeRatio);
        }
    }

    private IEnumerator Charge()
    {
        using (chargeLock.Lock())
        {
            animator.Charge();
            // The reset comes after animator.Charge, so each punch measures only its own hold.
            currentChargeDuration = 0f;

            yield return new WaitWhile(() => inputManager.GetKeyStay(ActionKey.Melee));
        }
    }

    private IEnumerator ReleasePunch(float chargeRatio)
    {

        animator.Release(chargeRatio >= 1f);

        mixerBehaviour.PlaySound(punchClipName, source);

        // Waits for PunchIsLanding to set isPunchDamaging, with 1f as the timeout argument, so the
        // hit scan opens near the moment of impact.
        yield return new WaitWhileWithTimeout(() => !isPunchDamaging, 1f);

        var request = GetPunchHitBox();
        // Clamping caps the damage bonus at a full charge, even when the hold ran longer.
        var effectiveChargeRatio = Math.Clamp(chargeRatio, 0f, 1f);
        hitScanner.SetupHitScan(request, (col) => OnPunchHit(col, effectiveChargeRatio));


        // wait for the animator to leave the punch state (i.e. the punch is finished)
        yield return new WaitWhileWithTimeout(() => animator.GetCurrentState() is PlayerPunchState, 1f);

        // Cleared here, so the next punch waits for its own landing signal.
        isPunchDamaging = false;

        hitScanner.TearDownHitScan();
    }

    private IEnumerator Kick()
    {
        using (kickLock.Lock())
        {
            using (punchLock.Lock())
            {
                //play animation
                animator.Kick();
                // Same pattern as the punch: wait for KickIsLanding, with 0.6f as the timeout
                // argument.
                yield return new WaitWhileWithTimeout(() => !isKicking, 0.6f);

                mixerBehaviour.PlaySound(kickClipName, source);

                //deal damage

                // hitscanner
                var hit = hitScanner.ShootRay(kickDistance);

                //kick enemy if hit
                if (hit.HasValue)
                {
                    // Only objects tagged Enemy are kicked; they are expected to carry an
                    // EnemyController or an EnemyParent, and a Rigidbody.
                    if (hit.Value.transform.CompareTag("Enemy"))
                    {
                        OnKickHit(hit.Value);
                    }
                }

                // wait for the animator to leave the kick state (i.e. the kick is finished)
                yield return new WaitWhileWithTimeout(() => animator.GetCurrentState() is PlayerKickState, 0.6f);

                isKicking = false;
            }

            // punchLock is released before this wait, so punches resume at once, while kicks stay
            // blocked for kickCoolDown seconds.
            yield return new WaitForSeconds(kickCoolDown);
        }
    }


    void OnKickHit(RaycastHit hit)
    {
        var playerTransform = transform;
        // The force is relative to the player, kickUpForce upward plus kickBackForce forward, and
        // is applied as one impulse.
        var force = playerTransform.up * kickUpForce + playerTransform.forward * kickBackForce;

        var enemyController = hit.collider.GetComponent<EnemyController>();
        if (enemyController == null)
        {
            // An EnemyParent has no stun; it only takes the damage.
            FindEnemyParent(hit.collider).AddDamage(kickDamage);
        }
        else
        {
            enemyController.AddDamage(kickDamage);
            // Only an EnemyController can be stunned; both kinds of enemy take kickDamage.
            enemyController.Stun(kickStunDuration);
        }
        hit.rigidbody.AddForce(force, ForceMode.Impulse);
        mixerBehaviour.PlaySound(punchHitClipName, source);

        //instantiate particle when hit
        Vector3 closestPoint = hit.collider.ClosestPoint(transform.position);
        // The particles appear at the point on the struck collider nearest the player.
        particleInstance = Instantiate(particlePrefab, closestPoint, Quaternion.identity).GetComponent<ParticleSystem>();
        particleInstance.Play();
        // The particle's whole GameObject is removed after playback.
        Destroy(particleInstance.gameObject, particleInstance.main.duration + 0.1f);
    }


    HitScanRequest GetPunchHitBox()
    {
        var frontalShape = new FrontalShape(height, width, depth);

        var request = new HitScanRequest(frontalShape, "Enemy", true);

        return request;
    }

    public void PunchIsLanding()
    {
        isPunchDamaging = true;
    }

    public void KickIsLanding()
    {
        isKicking = true;
    }

    public void PunchIsFinished()
    {
        isPunchDamaging = false;
    }

    public FrameLock GetPunchLock()
    {
        return punchLock;
    }

    /// <summary>
    /// Damage is punchDamage × (1 + extraDamageMultiplier × chargeRatio). With 20 and 1, a half
    /// charge deals 30 and a full charge deals 40, before DealDamage applies augment multipliers.
    /// </summary>
    private void OnPunchHit(Collider other, float chargeRatio)
    {
        //deal some damage
        var damage = punchDamage * (1 + extraDamageMultiplier * chargeRatio);
        DealDamage(other, damage);
        mixerBehaviour.PlaySound(punchHitClipName, source);

        //instantiate particle when hit
        Vector3 closestPoint = other.ClosestPoint(transform.position);
        particleInstance = Instantiate(particlePrefab, closestPoint, Quaternion.identity).GetComponent<ParticleSystem>();
        particleInstance.Play();
        Destroy(particleInstance.gameObject, particleInstance.main.duration + 0.1f);
    }

    void DealDamage(Collider other, float damage)
    {

        var enemyController = other.GetComponent<EnemyController>();

        // The augments' multipliers scale the damage; the hook runs before the null check, so it
        // may receive null when the collider belongs to an EnemyParent.
        damage *= augmentSystem.OnEnemyHitDamageMultiplier(enemyController);

        // A collider without an EnemyController hands the damage to its EnemyParent.
        if (enemyController == null)
        {
            FindEnemyParent(other).AddDamage(damage);
            return;
        }

        enemyController.AddDamage(damage);
    }

    /// <summary>
    /// Looks on the collider's own object, then only on its direct parent.
    /// </summary>
    static EnemyParent FindEnemyParent(Collider other)
    {
        var enemyParent = other.GetComponent<EnemyParent>();
        if (enemyParent == null)
        {
            enemyParent = other.transform.parent.GetComponent<EnemyParent>();
        }
        return enemyParent;
    }

}
