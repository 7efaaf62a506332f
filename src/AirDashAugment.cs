/*
 * Gives the player an airborne dash on the leg-augment key. The dash costs water and requires the
 * player to be off the ground. It runs as a coroutine hosted on MoveSystem, because this augment
 * is not a MonoBehaviour. The coroutine sets the dash velocity, tilts the camera holder, and
 * spawns speed lines under the camera. Once horizontal motion stops or the player lands, it
 * removes the effect and eases the camera back. The frame lock stays held until the player is
 * grounded, so the player gets only one dash per airborne stretch.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AirDashAugment : IAugment
{
    private readonly InputManager inputManager;
    private readonly MoveSystem moveSystem;
    private readonly WaterSystem waterSystem;
    private readonly Rigidbody rigidbody;
    private readonly Transform transform;

    private readonly Transform cameraHolderTransform;
    private readonly Transform cameraTransform;

    private readonly AudioSource source;
    private readonly AudioMixerBehaviour mixer;

    /// <summary>
    /// This is the horizontal speed at or below which the dash counts as stopped.
    /// </summary>
    private const float c_Epsilon = 0.001f;

    public string dashClipName = "player_vine_dash";

    private readonly AirDashConfig config;
    private readonly FrameLock airDashLock = new();

    /// <summary>
    /// All components are fetched from the player object once. The camera transforms come from
    /// MoveSystem, so MoveSystem must be on the player and have its camera references set.
    /// </summary>
    public AirDashAugment(GameObject player, AirDashConfig airDashConfig)
    {
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        source = player.GetComponent<AudioSource>();
        rigidbody = player.GetComponent<Rigidbody>();
        moveSystem = player.GetComponent<MoveSystem>();
        waterSystem = player.GetComponent<WaterSystem>();
        cameraHolderTransform = moveSystem.cameraHolderTransform;
        cameraTransform = moveSystem.playerCamera.transform;
        transform = player.transform;

        config = airDashConfig;
    }

    public void OnUpdate()
    {
        // A dash starts only on the key-down frame, so holding the key does not repeat it.
        if (inputManager.GetKeyDown(ActionKey.LegAugment) && IsDashAvailable())
            moveSystem.StartCoroutine(AirDash());
    }

    private IEnumerator AirDash()
    {
        // The using block keeps the lock held through every yield until the player lands. This is
        // why IsDashAvailable refuses a second dash in between.
        using (airDashLock.Lock())
        {
            waterSystem.AddWater(-config.waterCost);
            mixer.PlaySound(dashClipName, source);

            // Calculate dash direction
            Vector3 dashDirection = GetDashDirection();
            // Subtracting the current velocity makes the resulting velocity exactly the dash
            // vector. For example, velocity (0,-5,2) and dash (10,2,0) give a change of (10,7,-2),
            // which leaves the velocity at (10,2,0).
            Vector3 dashVelocity = dashDirection - rigidbody.velocity;

            rigidbody.AddForce(dashVelocity, ForceMode.VelocityChange);
            // Waiting one physics step lets the impulse take effect before HasBeenStopped first
            // checks the velocity.
            yield return new WaitForFixedUpdate();

            GameObject particleFx = AddSpeedLines();

            yield return TurnCamera(dashDirection, config.animationAngle, config.animationDuration);
            yield return new WaitUntil(HasBeenStopped);

            Object.Destroy(particleFx);
            yield return RevertCamera(config.animationDuration);

            yield return new WaitUntil(() => { return moveSystem.IsGrounded(); }); //we wait until the player has landed
        }
    }

    private IEnumerator TurnCamera(Vector3 worldDirection, float angle, float duration)
    {
        // The dash is flattened onto the horizontal plane. The rotation axis is horizontal and
        // perpendicular to the dash, so the holder tilts along the dash line.
        Vector3 dashDirection = worldDirection.Flattened(Vector3.up).normalized;
        Vector3 rotationAxis = Vector3.Cross(dashDirection, Vector3.up);
        // This is the rate in degrees per second. For example, 10 degrees over 0.5 s gives 20
        // degrees per second, which adds up to about the full angle by the end of the loop.
        float rotationIncrement = angle / duration;

        float progress = 0;

        while (progress <= duration)
        {
            cameraHolderTransform.Rotate(
                rotationAxis,
                rotationIncrement * Time.deltaTime,
                Space.World
            );
            progress += Time.deltaTime;
            yield return null;
        }
    }

    private IEnumerator RevertCamera(float duration)
    {
        // The loop's last t stays below 1, so the rotation is set exactly to identity after it.
        Quaternion rotationToRevert = cameraHolderTransform.localRotation;
        Quaternion destinationRotation = Quaternion.identity;

        float time = 0;
        while (time < duration)
        {
            float t = time / duration;
            cameraHolderTransform.localRotation = Quaternion.Lerp
            (
                rotationToRevert,
                destinationRotation,
                t
            );

            time += Time.deltaTime;
            yield return null;
        }

        cameraHolderTransform.localRotation = Quaternion.identity;
        yield return null;
    }

    private GameObject AddSpeedLines()
    {
        // The speed lines are parented to the camera so they follow its rotation. The caller
        // destroys them once the dash stops.
        GameObject particleFx = Object.Instantiate(config.speedLinesPrefab,
            cameraTransform);

        particleFx.transform.localPosition = config.speedLinesOffset;
        return particleFx;
    }

    private bool HasBeenStopped()
    {
        float magnitudeNotOnVerticalPlane =
            rigidbody.velocity.Flattened(Vector3.up).magnitude;

        // Landing also ends the wait, even while the player is still moving horizontally.
        return magnitudeNotOnVerticalPlane <= c_Epsilon ||
               moveSystem.IsGrounded();
    }

    public void OnFixedUpdate()
    {
    }

    private Vector3 GetDashDirection()
    {
        // The move axis is local to the player. It is converted to world space and scaled by
        // dashPower, then lift is added straight up. With no input, the dash is pure vertical
        // lift.
        Vector2 axis = inputManager.GetMoveAxis();

        Vector3 movementDirection = new(axis.x, 0, axis.y);
        movementDirection = transform.TransformDirection(movementDirection);
        Vector3 verticalComponent = Vector3.up * config.lift;

        return movementDirection * config.dashPower + verticalComponent;
    }

    private bool IsDashAvailable()
    {
        bool isAllowed = !moveSystem.IsGrounded();
        bool isUnlocked = !airDashLock.IsLocked;
        bool hasEnoughWater = waterSystem.CurrentWater >= config.waterCost;

        return isAllowed && isUnlocked && hasEnoughWater;
    }
}
