/// <summary>
/// Keeps "Idle_front 0" looping by restarting it from 0 whenever it is not within its first pass;
/// it never finishes.
/// </summary>
public class AbIdleState : IAnimationState<AutomabotuAnimator>
{
	private readonly string idleState = "Idle_front 0";

	public bool HasFinished(AutomabotuAnimator animator)
	{
		return false;
	}

	public void Execute(AutomabotuAnimator animator)
	{
		if (!animator.IsPlayingAnimation(idleState))
			animator.animator.Play(idleState, 0, 0);
	}
}
