/*
 * Runs the Automabot's animation as a small state machine over idle, charge-up and attack states.
 * Each frame, Update picks the next state and calls its Execute. Charge-up and attack are kept
 * until they report finished; otherwise control falls back to idle. External callers switch states
 * through Idle, ChargeUp and Attack, which also run the new state's OnStart. The states query the
 * Animator's layer 0 through IsPlayingAnimation and HasAnimationEnded, and they read
 * enemyController.
 */
using UnityEngine;

public class AutomabotuAnimator : MonoBehaviour, IEnemyAnimator
{
    private readonly IAnimationState<AutomabotuAnimator> idleState = new AbIdleState();
    private readonly IAnimationState<AutomabotuAnimator> chargeUpState = new AbChargeUpState();
    private readonly IAnimationState<AutomabotuAnimator> attackState = new AbAttackingState();
    public Animator animator;
    private IAnimationState<AutomabotuAnimator> currentState;

    [HideInInspector] public EnemyController enemyController;

    private void Start()
    {
        currentState = idleState;
        // States read enemyController, so it must be set before the first Update.
        enemyController = GetComponent<EnemyController>();
    }

    private void Update()
    {
        currentState = GetNextState();
        currentState.Execute(this);
    }

    /// <summary>
    /// The fallback to idle does not call OnStart. AbIdleState's Execute starts its own clip.
    /// </summary>
    private IAnimationState<AutomabotuAnimator> GetNextState()
    {
        if ((currentState == chargeUpState || currentState == attackState) &&
            !currentState.HasFinished(this))
            return currentState;

        return idleState;
    }

    public void EnableAnimation(bool isEnabled)
    {
        animator.enabled = isEnabled;
    }

    public void Idle()
    {
        currentState = idleState;
        currentState.OnStart(this);
    }

    public void Attack()
    {
        currentState = attackState;
        currentState.OnStart(this);
    }

    public void ChargeUp()
    {
        currentState = chargeUpState;
        currentState.OnStart(this);
    }

    /// <summary>
    /// Normalized time counts completed loops, so a value of 1 or less means the named state is
    /// still in its first pass.
    /// </summary>
    public bool IsPlayingAnimation(string animationState)
    {
        AnimatorStateInfo currentAnimation = animator.GetCurrentAnimatorStateInfo(0);
        return currentAnimation.IsName(animationState) &&
               currentAnimation.normalizedTime <= 1;
    }

    public bool HasAnimationEnded(string animationState)
    {
        AnimatorStateInfo currentAnimation = animator.GetCurrentAnimatorStateInfo(0);
        return currentAnimation.IsName(animationState) &&
               currentAnimation.normalizedTime > 1;
    }

    /// <summary>
    /// Unlike EnableAnimation, this also disables the component, which stops Update from driving
    /// any state.
    /// </summary>
    public void SetEnabled(bool shouldEnable)
    {
        enabled = shouldEnable;
        animator.enabled = shouldEnable;
    }

    public IAnimationState<AutomabotuAnimator> GetState()
    {
        return currentState;
    }
}
