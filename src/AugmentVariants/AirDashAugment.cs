/*
 * Gives the player an instant dash on the augment key. The rigidbody's velocity is turned along
 * the input direction, or along the facing direction when there is no input, tilted upward by the
 * configured lift, and its speed is raised by dashPower. Each dash also spawns speed-line
 * particles parented to the player, plays the player's audio source and plays the arms' Dash
 * animation.
 */
using UnityEngine;

namespace AugmentVariants;

public class AirDashAugment : IAugment {
    private readonly AudioSource audioSource;
    private readonly GameObject airDashSpeedLinesPrefab;
    private readonly InputManager inputManager;
    private readonly Animator playerArmsAnimator;
    private readonly FrameLock dashLock;
    private readonly Rigidbody rgBody;
    private readonly Transform transform;
    private readonly AirDashConfig config;

    public AirDashAugment(GameObject playerObject, AirDashConfig airDashConfig) {
        transform = playerObject.transform;
        rgBody = playerObject.GetComponent<Rigidbody>();
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        playerArmsAnimator = playerObject.GetComponentInChildren<Animator>();
        airDashSpeedLinesPrefab = airDashConfig.speedLinesPrefab;
        audioSource = playerObject.GetComponent<AudioSource>();
        config = airDashConfig;
        dashLock = new FrameLock();
    }
    public void OnUpdate() {
        if (inputManager.GetKeyDown(ActionKey.Augment) && !dashLock.IsLocked) {
            // Existing speed is kept and dashPower is added on top, whatever the old direction
            // was: speed 8 with dashPower 12 gives 20 along the dash direction.
            rgBody.velocity = GetDashDirection() * (rgBody.velocity.magnitude + config.dashPower);
            GameObject speedLines = Object.Instantiate(
                    airDashSpeedLinesPrefab, transform.position + config.speedLinesOffset, transform.rotation,
                    transform);
            ParticleSystem.MainModule settings = speedLines.GetComponent<ParticleSystem>().main;
            // Particles start at half the new speed, and the spawned object is destroyed after 10
            // seconds.
            settings.startSpeed = rgBody.velocity.magnitude / 2;
            audioSource.Play();
            playerArmsAnimator.Play("Dash");
            Object.Destroy(speedLines, 10f);
        }
    }
    public void OnFixedUpdate() { }


    public float OnPunchHit(EnemyController enemy) => 1f;

    private Vector3 GetDashDirection() {
        Vector3 inputDirection = inputManager.GetMoveDirection();
        Vector3 moveDirection = inputDirection.magnitude > 0
            ? transform.TransformDirection(inputDirection)
            : transform.forward;

        // The input's own vertical part is replaced by lift before normalizing, so forward (0,0,1)
        // with lift 0.5 becomes about (0,0.45,0.89).
        moveDirection.y = config.lift;
        moveDirection.Normalize();
        return moveDirection;
    }
}
