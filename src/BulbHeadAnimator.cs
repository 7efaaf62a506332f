/*
 * Runs the BulbHead's animation as a state machine over idle, move and attack states. Each frame,
 * Update picks the next state and calls its Execute. Attack holds until its clip ends. Otherwise
 * the choice follows enemyController.IsMoving: the move state when moving, idle when not. Only
 * Attack is triggered from outside; it sets the state and runs OnStart. The states check the
 * Animator's layer 0 through IsPlayingAnimation and HasAnimationEnded.
 */
using UnityEngine;

public class BulbHeadAnimator : MonoBehaviour, IEnemyAnimator
{
    private readonly IAnimationState<BulbHeadAnimator> idleState = new BhIdleState();
    private readonly IAnimationState<BulbHeadAnimator> moveState = new BhMoveState();
    private readonly IAnimationState<BulbHeadAnimator> attackState = new BhAttackingState();

    public string bulbIdle1ClipName = "enemy_bulbhead_idle1";
    public string bulbIdle2ClipName = "enemy_bulbhead_idle2";
    public string bulbIdle3ClipName = "enemy_bulbhead_idle3";
    public string bulbAlert = "enemy_bulbhead_alert";
    public Animator animator;
    private IAnimationState<BulbHeadAnimator> currentState;

    [HideInInspector] public EnemyController enemyController;
    private AudioMixerBehaviour mixer;
    private AudioSource source;

    private float clipPick;

    private void Start()
    {
        currentState = idleState;
        enemyController = GetComponent<EnemyController>();
        mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        // The mixer and source must be set before the first Update, because GetNextState plays
        // through them.
        source = GetComponent<AudioSource>();
    }

    private void Update()
    {
        currentState = GetNextState();
        currentState.Execute(this);
    }

    private IAnimationState<BulbHeadAnimator> GetNextState()
    {
        if (currentState == attackState && !currentState.HasFinished(this)) return currentState;

        mixer.PlaySound(bulbAlert, source);

        return enemyController.IsMoving() ? moveState : idleState;
    }

    public void Attack()
    {
        currentState = attackState;
        currentState.OnStart(this);
    }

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
    /// Only the Animator is toggled, so this component's Update keeps picking and executing states.
    /// </summary>
    public void SetEnabled(bool newEnabled)
    {
        animator.enabled = newEnabled;
    }
}
