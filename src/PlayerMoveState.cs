/// <summary>
/// Loops "WalkState" on the hand Animator, restarting from 0 when not in a first pass; it never
/// finishes.
/// </summary>
public class PlayerMoveState : IAnimationState<PlayerAnimator>
{
    public void Execute(PlayerAnimator animator)
    {
        string state = "WalkState";
        if (animator.IsPlayingAnimation(state, true)) return;

        animator.handAnimator.Play(state, 0, 0);
    }

    public bool HasFinished(PlayerAnimator animator)
    {
        return false;
    }
}
