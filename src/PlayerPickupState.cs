/// <summary>
/// Plays "pickup-water" once on the hand Animator and finishes when its first pass ends; Execute
/// does nothing.
/// </summary>
public class PlayerPickupState : IAnimationState<PlayerAnimator>
{
    public const string c_PickupState = "pickup-water";

    public bool HasFinished(PlayerAnimator animator)
    {
        return animator.HasAnimationEnded(c_PickupState, true);
    }

    public void OnStart(PlayerAnimator animator)
    {
        animator.handAnimator.Play(c_PickupState, 0, 0);
    }

    public void Execute(PlayerAnimator animator)
    {
    }
}
