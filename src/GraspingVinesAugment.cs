/*
 * Pulls an enemy toward the player. On the augment key a ray up to maxPullDistance looks for an
 * EnemyController. On a hit, water is spent, a rope is spawned, the enemy is stunned and flicked
 * toward the player, and a continuous force draws it in each physics step. The outer coroutine
 * holds the cooldown lock through the pull and the cooldown wait that follows. The inner one holds
 * the punch and pulling locks only during the pull itself, and that lock gates both the force in
 * OnFixedUpdate and the rope redraw in OnUpdate.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class GraspingVinesAugment : IAugment {
    private readonly Transform transform;
    private readonly WeaponController weaponSystem;
    private readonly HitScanController hitScanner;
    private readonly WaterSystem waterSystem;
    private readonly PlayerAnimator animator;
    private readonly InputManager inputManager;
    private readonly GraspingVinesConfig config;
    
    private EnemyController enemyBeingPulled;
    private RopeRendering rope;
    private readonly FrameLock cooldownLock = new FrameLock();
    private readonly FrameLock pullingLock = new FrameLock();

    public GraspingVinesAugment(GameObject player, GraspingVinesConfig config) {
        weaponSystem = player.GetComponent<WeaponController>();
        waterSystem = player.GetComponent<WaterSystem>();
        hitScanner = player.GetComponentInChildren<HitScanController>();
        animator = player.GetComponent<PlayerAnimator>();
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        transform = player.transform;
        this.config = config;
        enemyBeingPulled = null;
        rope = null;
    }

    public void OnUpdate() {
        if (inputManager.GetKeyDown(ActionKey.Augment) && IsPullAvailable())
            weaponSystem.StartCoroutine(GraspingVinesPull());

        if (pullingLock.IsLocked && rope != null && enemyBeingPulled != null) {
            Vector3 ownPosition = transform.position + config.ropeOriginOffset;
            rope.Connect(ownPosition, enemyBeingPulled.transform.position);
        }
    }

    private bool TryGetEnemyHit([NotNullWhen(true)] out EnemyController enemyHit) {
        RaycastHit? hit = hitScanner.ShootRay(config.maxPullDistance);
        if (hit == null) {
            enemyHit = null;
            return false;
        }

        enemyHit = hit.Value.transform.GetComponent<EnemyController>();
        return enemyHit != null;
    }

    private IEnumerator GraspingVinesPull() {
        // The cooldown wait runs after a miss as well as after a pull, so a missed cast still
        // blocks the next one for coolDownInSeconds, though it costs no water.
        using (cooldownLock.Lock()) {
            if (TryGetEnemyHit(out EnemyController enemyHit)) {
                waterSystem.AddWater(-config.waterCost);
                yield return ActuallyPullEnemy(enemyHit);
            }

            yield return new WaitForSeconds(config.coolDownInSeconds);
        }
    }

    private IEnumerator ActuallyPullEnemy(EnemyController enemy) {
        using (weaponSystem.GetPunchLock().Lock())
        using (pullingLock.Lock()) {
            // The coroutine runs synchronously up to its first yield, so the rope and the enemy
            // are set before the redraw check in the same OnUpdate call, and the rope is drawn
            // from the first frame.
            rope = Object.Instantiate(config.ropePrefab).GetComponent<RopeRendering>();
            animator.PullInit();
            enemyBeingPulled = enemy;

            enemy.Stun(config.stunDurationInSeconds);
            GiveInitialFlick(enemy);
            // IsPulledFarEnough stays true while the enemy is still at least endPullDistance away,
            // and timeoutInSeconds bounds the wait if that never changes.
            yield return new WaitWhileWithTimeout(IsPulledFarEnough, config.timeoutInSeconds);
            Object.Destroy(rope.gameObject);
            rope = null;
            animator.PullRelease();
        }

        yield return null;
    }

    private void GiveInitialFlick(EnemyController enemy) {
        Rigidbody rigidbody = enemy.rgBody;
        Vector3 direction = (transform.position - enemy.transform.position).Flattened(Vector3.up).normalized;
        float strength = config.initialFlickStrength;
        rigidbody.AddForce(direction * strength, ForceMode.Impulse);
    }

    private bool IsPulledFarEnough() {
        if (enemyBeingPulled == null) return false;

        float dist = (transform.position - enemyBeingPulled.transform.position).magnitude;
        return dist >= config.endPullDistance;
    }

    private void ContinuousPull(EnemyController enemy) {
        // Stunning again on every physics step keeps the enemy stunned for the whole pull.
        enemy.Stun(config.stunDurationInSeconds);

        float correctionStrength = config.correctionStrength;
        Vector3 velocity = enemy.rgBody.velocity;
        Vector3 ownPosition = transform.position;
        Vector3 payloadPosition = enemy.transform.position;

        Vector3 direction = (ownPosition - payloadPosition).normalized;
        // The correction is the change that would turn the current velocity toward the player at
        // the same speed. Velocity (0,0,5) with direction (1,0,0) gives (5,0,-5), which is passed
        // through Trimmed(1) before scaling.
        Vector3 correctionDirection = (direction * velocity.magnitude - velocity).Trimmed(1);

        Vector3 continuousForce = direction * config.continuousPullStrength +
                                  correctionDirection * correctionStrength;
        enemy.rgBody.AddForce(continuousForce, ForceMode.Force);
    }

    public void OnFixedUpdate() {
        if (pullingLock.IsLocked && enemyBeingPulled != null) {
            ContinuousPull(enemyBeingPulled);
        }
    }

    private bool IsPullAvailable() {
        bool isNotPulling = !cooldownLock.IsLocked;
        bool hasNoActivePull = !pullingLock.IsLocked;
        bool hasNoPlayerAction = !weaponSystem.GetPunchLock().IsLocked;
        bool hasEnoughWater = waterSystem.CurrentWater >= config.waterCost;
        // All four must hold: no cooldown running, no pull in progress, the punch lock free, and
        // at least waterCost water.
        return isNotPulling && hasNoPlayerAction && hasNoActivePull && hasEnoughWater;
    }
}
