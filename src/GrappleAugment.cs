/*
 * Lets the player fire a ray on the augment key and, if it hits an object tagged GrapplePoint
 * within range, pay water, draw a rope and get pulled toward that point for as long as the key is
 * held. The Grapple coroutine holds the grapple, punch and general move locks for the whole
 * attempt. OnFixedUpdate applies the pull force only while the grapple lock is held, and OnUpdate
 * redraws the rope between player and point each frame.
 */
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using UnityEngine;

public class GrappleAugment : IAugment {
    private readonly Transform playerTransform;
    private readonly Rigidbody playerRigidbody;
    private readonly MoveSystem moveSystem;
    private readonly WeaponController weaponController;
    private readonly HitScanController hitScanner;
    private readonly WaterSystem waterSystem;
    private readonly InputManager inputManager;
    private readonly PlayerAnimator animator;
    private readonly GrappleConfig config;


    private Transform targetGrapplePoint;
    private RopeRendering rope;
    private readonly FrameLock grappleLock = new FrameLock();

    public GrappleAugment(GameObject player, GrappleConfig grappleConfig) {
        animator = player.GetComponent<PlayerAnimator>();
        moveSystem = player.GetComponent<MoveSystem>();
        waterSystem = player.GetComponent<WaterSystem>();
        weaponController = player.GetComponent<WeaponController>();
        hitScanner = player.GetComponentInChildren<HitScanController>();
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        playerTransform = player.transform;
        playerRigidbody = player.GetComponent<Rigidbody>();

        targetGrapplePoint = null;
        rope = null;
        config = grappleConfig;
    }

    public void OnUpdate() {
        // The coroutine is hosted on the MoveSystem. Under Unity's coroutine rules it runs up to
        // its first yield immediately, so the hit test and the water cost happen in this same
        // frame.
        if (inputManager.GetKeyDown(ActionKey.Augment) && IsGrappleAvailable())
            moveSystem.StartCoroutine(Grapple());

        if (grappleLock.IsLocked && rope != null && targetGrapplePoint != null)
            rope.Connect(playerTransform.position + config.ropeOriginOffset, targetGrapplePoint.position);
    }

    private IEnumerator Grapple() {
        using (grappleLock.Lock())
        using (weaponController.punchLock.Lock())
        using (moveSystem.generalMoveLock.Lock()) {
            // Leaving early disposes all three locks, so a missed shot costs no water and frees
            // the player at once.
            if (!IsHitValid(out Transform hit)) yield break;

            waterSystem.AddWater(-config.waterCost);
            targetGrapplePoint = hit;

            rope = Object.Instantiate(config.ropePrefab.gameObject).GetComponent<RopeRendering>();
            rope.Connect(playerTransform.position + config.ropeOriginOffset, targetGrapplePoint.position);
            animator.PullInit();
            GiveInitialFlick(hit);
            // Keeps the rope, the locks and the pull in OnFixedUpdate active until the augment key
            // is released.
            yield return new WaitWhile(() => inputManager.GetKeyStay(ActionKey.Augment));

            Object.Destroy(rope.gameObject);
            rope = null;
            targetGrapplePoint = null;
            animator.PullRelease();
        }
    }

    private bool IsHitValid([NotNullWhen(true)] out Transform hit) {
        RaycastHit? raycastHit = hitScanner.ShootRay(config.distance);
        // A ray that misses, or whose hit has no transform, fails; a hit counts only when it
        // carries the GrapplePoint tag.
        if (raycastHit == null || (hit = raycastHit.Value.transform) == null) {
            hit = null;
            return false;
        }

        if (!hit.CompareTag("GrapplePoint")) {
            hit = null;
            return false;
        }

        hit = raycastHit.Value.transform;
        return true;
    }

    private void GiveInitialFlick(Transform target) {
        // A single impulse of size initialForce toward the point, before the continuous pull takes
        // over.
        var directionToPoint = (target.position - playerTransform.position).normalized * config.initialForce;
        playerRigidbody.AddForce(directionToPoint, ForceMode.Impulse);
    }

    public void OnFixedUpdate() {
        if (!grappleLock.IsLocked) return;

        PullContinuouslyTowards(targetGrapplePoint.position);
    }

    private void PullContinuouslyTowards(Vector3 point) {
        var directionToPoint = point - playerTransform.position;
        var attractionForce = directionToPoint.normalized * config.continuousForce;
        // Damping grows with speed. Ignoring gravity, the pull settles where continuousForce
        // equals dampeningForce times speed, so 15 and 0.5 give about 30 units per second toward
        // the point.
        var dampeningForce = -playerRigidbody.velocity * config.dampeningForce;

        playerRigidbody.AddForce(attractionForce + dampeningForce, ForceMode.Force);
    }

    private bool IsGrappleAvailable() {
        var isNotGrappling = !grappleLock.IsLocked;
        var hasNoPlayerAction = !weaponController.punchLock.IsLocked;
        var hasEnoughWater = waterSystem.CurrentWater >= config.waterCost;
        return isNotGrappling && hasNoPlayerAction && hasEnoughWater;
    }
}
