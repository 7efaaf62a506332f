using System.Collections;
using UnityEngine;

/// <summary>
/// In the air, drives the player down; on landing every enemy within the radius is hit and
/// stunned through the ground hit scan.
/// </summary>
public class GroundStompAugment : IAugment {
    private readonly InputManager inputManager;
    private readonly MoveSystem moveSystem;
    private readonly WaterSystem waterSystem;
    private readonly Rigidbody rigidbody;
    private readonly HitScanController hitScanner;
    private readonly GroundStompConfig config;
    private readonly FrameLock stompLock = new();

    public GroundStompAugment(GameObject player, GroundStompConfig groundStompConfig) {
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        moveSystem = player.GetComponent<MoveSystem>();
        waterSystem = player.GetComponent<WaterSystem>();
        rigidbody = player.GetComponent<Rigidbody>();
        hitScanner = player.GetComponentInChildren<HitScanController>();
        config = groundStompConfig;
    }

    public void OnUpdate() {
        if (inputManager.GetKeyDown(ActionKey.LegAugment) && IsStompAvailable())
            moveSystem.StartCoroutine(GroundStomp());
    }

    public void OnFixedUpdate() { }

    private IEnumerator GroundStomp() {
        // Held until the scan is torn down, so one stomp at a time.
        using (stompLock.Lock()) {
            waterSystem.AddWater(-config.waterCost);
            // Cancels all other motion: the player falls straight down at stompSpeed.
            rigidbody.AddForce(Vector3.down * config.stompSpeed - rigidbody.velocity, ForceMode.VelocityChange);
            yield return new WaitUntil(moveSystem.IsGrounded);

            var request = new HitScanRequest(new GroundShape(config.radius), "Enemy", false);
            hitScanner.SetupHitScan(request, OnStompHit);
            // The scan reports from the physics step, so it stays armed through one whole step.
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
            hitScanner.TearDownHitScan();
        }
    }

    private void OnStompHit(Collider other) {
        var enemy = other.GetComponent<EnemyController>();
        if (enemy == null) return;
        enemy.AddDamage(config.damage);
        enemy.Stun(config.stunDurationInSeconds);
    }

    private bool IsStompAvailable() {
        bool isAllowed = !moveSystem.IsGrounded();
        bool isUnlocked = !stompLock.IsLocked;
        bool hasEnoughWater = waterSystem.CurrentWater >= config.waterCost;
        return isAllowed && isUnlocked && hasEnoughWater;
    }
}
