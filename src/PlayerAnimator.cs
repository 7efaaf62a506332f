/*
 * Runs the first-person hand and crosshair animations as a state machine. Update picks the next
 * state each frame and calls its Execute. Punch, pickup, kick and pull cannot be interrupted until
 * their HasFinished returns true. Otherwise the choice follows walking: moveState when MoveSystem
 * reports walking, idle when not. Gameplay code triggers states through Pickup, Charge, Release,
 * Kick, PullInit and PullRelease. States read the water, move and weapon systems that Start
 * fetches from the Player-tagged object.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    private readonly IAnimationState<PlayerAnimator> idleState = new PlayerIdleState();
    private readonly IAnimationState<PlayerAnimator> moveState = new PlayerMoveState();
    private readonly IAnimationState<PlayerAnimator> pickupState = new PlayerPickupState();
    private readonly IAnimationState<PlayerAnimator> punchState = new PlayerPunchState();
    private readonly IAnimationState<PlayerAnimator> kickState = new PlayerKickState();
    private readonly IAnimationState<PlayerAnimator> pullState = new PlayerPullState();
    public Animator handAnimator;
    public Animator crossHairAnimator;
    private IAnimationState<PlayerAnimator> currentState;

    [HideInInspector] public MoveSystem moveSystem;
    [HideInInspector] public WaterSystem waterSystem;
    [HideInInspector] public WeaponController weaponSystem;

    private void Start()
    {
        currentState = idleState;
        // This needs exactly one object tagged Player with MoveSystem, WaterSystem and
        // WeaponController components, or the state reads fail later.
        GameObject player = GameObject.FindWithTag("Player");

        moveSystem = player.GetComponent<MoveSystem>();
        waterSystem = player.GetComponent<WaterSystem>();
        weaponSystem = player.GetComponent<WeaponController>();
    }

    private void Update()
    {
        currentState = GetNextState();
        currentState.Execute(this);
    }

    private IAnimationState<PlayerAnimator> GetNextState()
    {
        bool isUninterruptable = currentState == punchState || currentState == pickupState ||
                                 currentState == kickState || currentState == pullState;
        // PlayerPullState never reports finished, so a pull lasts until PullRelease or another
        // trigger replaces it.
        if (!currentState.HasFinished(this) && isUninterruptable) return currentState;

        return moveSystem.IsWalking() ? moveState : idleState;
    }

    public void Pickup()
    {
        // A pickup requested during a punch is ignored, so a charging punch is not cut off.
        if (currentState == punchState) return;
        currentState = pickupState;
        currentState.OnStart(this);
    }

    public void Charge()
    {
        // Calling Charge again during a punch runs OnStart again. This restarts the charge and
        // switches to the other hand.
        currentState = punchState;
        currentState.OnStart(this);
    }

    public void Release(bool isHeavyAttack)
    {
        // Release only flags the punch state. The punch's executors react on the next Execute, and
        // the state ends once its hand sequence completes.
        if (currentState is PlayerPunchState state)
            state.Release(this, isHeavyAttack);
        else
            Debug.LogError("We released without attacking!");
    }

    public void Kick()
    {
        currentState = kickState;
        currentState.OnStart(this);
    }

    public void PullInit()
    {
        currentState = pullState;
        currentState.OnStart(this);
    }

    public void PullRelease()
    {
        // Idle is set without OnStart; PlayerIdleState starts its own clip in Execute.
        if (currentState is PlayerPullState)
            currentState = idleState;
        else
            Debug.LogWarning("We released without pulling!");
    }

    public bool IsPlayingAnimation(string animationState, bool shouldUseHandAnimator)
    {
        // The flag selects the hand Animator when true and the crosshair Animator when false; both
        // checks use layer 0.
        Animator animator = shouldUseHandAnimator ? handAnimator : crossHairAnimator;

        AnimatorStateInfo currentAnimation = animator.GetCurrentAnimatorStateInfo(0);
        return currentAnimation.IsName(animationState) &&
               currentAnimation.normalizedTime <= 1;
    }

    public bool HasAnimationEnded(string animationState, bool shouldUseHandAnimator)
    {
        Animator animator = shouldUseHandAnimator ? handAnimator : crossHairAnimator;

        AnimatorStateInfo currentAnimation = animator.GetCurrentAnimatorStateInfo(0);
        return currentAnimation.IsName(animationState) &&
               currentAnimation.normalizedTime > 1;
    }

    public IAnimationState<PlayerAnimator> GetCurrentState()
    {
        return currentState;
    }
}
