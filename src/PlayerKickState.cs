/// <summary>
/// Plays "kick" from the start on the hand Animator and finishes once that clip's first pass ends;
/// Execute does nothing.
/// </summary>
public class PlayerKickState : IAnimationState<PlayerAnimator>
{
    public const string c_Kick = "kick";

    public bool HasFinished(PlayerAnimator animator)
    {
        return animator.HasAnimationEnded(c_Kick, true);
    }

    public void OnStart(PlayerAnimator animator)
    {
        animator.handAnimator.Play(c_Kick, 0, 0);
    }

    public void Execute(PlayerAnimator animator)
    {
    }
}
