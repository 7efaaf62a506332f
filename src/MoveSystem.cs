/*
 * First-person controller built on a Rigidbody. Update turns the body and camera from mouse input,
 * starts jumps, and drives head bob and footstep sounds. FixedUpdate refreshes the ground flag,
 * plays the landing sound and pushes velocity toward the requested walk speed. The grounded and
 * walking flags are written in FixedUpdate and read in Update. Two FrameLock fields gate jumping
 * and all movement, and audio and input come from the service locator's mixer and InputManager.
 */
using System.Collections;
using UnityEngine;

public class MoveSystem : MonoBehaviour
{

    Rigidbody rb;
    AudioMixerBehaviour mixer;
    PlayerMenuController menuController;
    InputManager inputManager;


    #region inspector --------------------------------------------------------

    [Header("Camera settings")]
    public Camera playerCamera;
    public Transform cameraHolderTransform;
    [HideInInspector]
    public bool invertCamera;
    [HideInInspector]
    public float fov = 60f;
    [HideInInspector]
    public float mouseSensitivity = 2f;
    [HideInInspector]
    public float maxLookAngle = 50f;
    public bool lockCursor = true;
    /// <summary>
    /// While this is locked, FixedUpdate still updates the ground flag but skips the walk push, and
    /// ShouldJump refuses to jump.
    /// </summary>
    public readonly FrameLock generalMoveLock = new FrameLock();
    private float yaw = 0f, pitch = 0f;

    public float walkSpeed;
    public float acceleration;
    public float airborneAcceleration;
    public string walkClipName = "walk";
    private bool isWalking;
    private AudioSource source;
    private const float c_Epsilon = 0.001f;

    [Header("Jump settings")]
    public float jumpPower;
    public string jumpClipName = "player_jump";
    public string landClipName = "player_land";
    /// <summary>
    /// The Jump coroutine holds this from takeoff until landing, so a new jump cannot start
    /// mid-air.
    /// </summary>
    public readonly FrameLock jumpLock = new FrameLock();
    private bool isGrounded;
    /// <summary>
    /// Pause after takeoff before waiting for ground, so the ray that still hits the floor just
    /// after the impulse does not end the jump at once.
    /// </summary>
    private const float c_JumpGroundCheckDelay = 0.1f; // sec

    [Header("Presentation")]
    [Range(0, 0.5f)]
    public float headBobAmplitude;
    public float headBobFrequency;
    float headBobState;


    #endregion ---------------------------------------------------------------


    #region initializers -----------------------------------------------------

    void Start()
    {
        rb = GetComponent<Rigidbody>();
        mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        source = GetComponent<AudioSource>();
        menuController = GetComponent<PlayerMenuController>();
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();


        playerCamera.fieldOfView = fov;

        isWalking = false;
        headBobState = 0;

        if (lockCursor)
        {
            Cursor.lockState = CursorLockMode.Locked;
        }
    }

    #endregion ---------------------------------------------------------------


    #region for updating inputs and other independent statuses ---------------

    void Update()
    {
        this.AdjustCamera();

        if (this.ShouldJump())
        {
            StartCoroutine(this.Jump());
        }

        if (isWalking)
        {
            this.WalkPresentation();
            this.PlayWalkSound();
        }
    }

    void WalkPresentation()
    {
        headBobState += Time.deltaTime * headBobFrequency;

        // Subtracting a whole number keeps the bob continuous: the sine has period 0.5 and the
        // cosine period 1 in headBobState, so both return the same values after the shift while
        // the state stays bounded.
        if (headBobState > 1)
        {
            headBobState -= 5;
        }

        // Vertical motion runs at twice the horizontal frequency and amplitude, so the camera
        // holder traces a figure-eight path.
        var sinArg = 2 * headBobState * 2 * Mathf.PI;

        var dy = 2 * headBobAmplitude * Mathf.Sin(sinArg);

        var cosArg = 1 * headBobState * 2 * Mathf.PI;

        var dx = headBobAmplitude * Mathf.Cos(cosArg);

        var position = new Vector3(dx, dy, 0);

        this.cameraHolderTransform.localPosition = position;
    }


    void PlayWalkSound()
    {
        // Waits for the current clip to finish instead of restarting it every frame.
        if (this.source.isPlaying)
        {
            return;
        }

        this.mixer.PlaySound(walkClipName, this.source);
    }

    /// <summary>
    /// Yaw is rebuilt from the body's current angle plus this frame's mouse delta and applied to
    /// the body. Pitch accumulates in a field and goes only to the camera, so looking up or down
    /// never tilts the Rigidbody's transform. With maxLookAngle 50, pitch stays within -50 to 50.
    /// </summary>
    void AdjustCamera()
    {
        //  left/right direction of the player
        yaw = this.transform.localEulerAngles.y + Input.GetAxis("Mouse X") * mouseSensitivity;

        // camera up/down direction
        if (!this.invertCamera)
        {
            pitch -= mouseSensitivity * Input.GetAxis("Mouse Y");
        }
        else
        {
            pitch += mouseSensitivity * Input.GetAxis("Mouse Y");
        }

        // clamping pitch
        pitch = Mathf.Clamp(pitch, -maxLookAngle, maxLookAngle);

        // performing the computed corrections
        this.transform.localEulerAngles = new Vector3(0, yaw, 0);
        playerCamera.transform.localEulerAngles = new Vector3(pitch, 0, 0);
    }

    bool ShouldJump()
    {
        // isGrounded comes from the latest FixedUpdate, and the jump key is checked only after
        // every other condition passes.
        return this.isGrounded && !this.generalMoveLock.IsLocked && !this.jumpLock.IsLocked && this.inputManager.GetKeyDown(ActionKey.Jump);
    }

    IEnumerator Jump()
    {
        using (this.jumpLock.Lock())
        {
            // In Impulse mode, vertical velocity rises by jumpPower divided by the body's mass.
            rb.AddForce(0, this.jumpPower, 0, ForceMode.Impulse);
            this.mixer.PlaySound(jumpClipName, source);
            yield return new WaitForSeconds(c_JumpGroundCheckDelay);
            yield return new WaitUntil(() => isGrounded);
        }
    }

    #endregion ---------------------------------------------------------------


    #region for changing velocity and position -------------------------------

    void FixedUpdate()
    {
        // ground status and sounds
        var wasGrounded = isGrounded;
        // Ground state is sampled once per physics step. Keeping the previous value lets the
        // landing sound fire only on the air-to-ground transition.
        isGrounded = this.CheckGround();

        if (!wasGrounded && isGrounded)
        {
            this.mixer.PlaySound(this.landClipName, this.source);
        }

        // The ground flag and landing sound still update while movement is locked; only the walk
        // push is skipped.
        if (generalMoveLock.IsLocked) return;

        // adjusting to the ground
        float acceleration = isGrounded ? this.acceleration : this.airborneAcceleration;

        // requested deviation from current velocity (in local space)
        Vector2 dirRequest = this.inputManager.GetMoveAxis();
        // Input x maps to local right and y to local forward, and TransformDirection turns that
        // into world space before it is compared with the Rigidbody velocity. For example,
        // standing still with full forward input and walkSpeed 5 gives a deviation of 5 along the
        // facing direction. The push is applied as VelocityChange, which ignores mass, with y
        // zeroed so gravity and jumps keep their vertical speed. isWalking is set here for
        // Update's head bob and footsteps.
        Vector3 dir3DRequest = new Vector3(dirRequest.x, 0, dirRequest.y);

        // velocity deviation (in local space)
        Vector3 velocityDeviation =
            this.transform.TransformDirection(dir3DRequest) * this.walkSpeed - rb.velocity;

        // requested impulse
        Vector3 walkImpulse = velocityDeviation.Trimmed(1f) * acceleration;

        // (do not modify y-velocity)
        walkImpulse.y = 0;

        // appling the request
        rb.AddForce(walkImpulse, ForceMode.VelocityChange);

        // presentation
        this.isWalking = isGrounded && dir3DRequest.magnitude > c_Epsilon;

    }

    bool CheckGround()
    {
        // The ray is 1.1 units long from the pivot, so the body counts as grounded while any
        // surface lies within 1.1 units below the pivot.
        return Physics.Raycast(this.transform.position, Vector3.down, 1.1f);
    }

    #endregion ---------------------------------------------------------------


    #region public API -------------------------------------------------------

    public bool IsGrounded() { return this.isGrounded; }

    public bool IsWalking() { return this.isWalking; }

    /// <summary>
    /// Returns the hit distance minus 1, so a surface 3.5 below the pivot reports 2.5; with nothing
    /// below, it returns -1.
    /// </summary>
    public float GetAltitude()
    {
        if (!Physics.Raycast(this.transform.position, Vector3.down, out RaycastHit hit))
        {
            return -1;
        }

        return hit.distance - 1;
    }

    #endregion ---------------------------------------------------------------
}
