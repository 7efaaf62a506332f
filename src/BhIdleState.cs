/// <summary>
/// Loops "idle 0" at health 39 or more and "idle 1" below, restarting from 0 when not in a first
/// pass.
/// </summary>
public class BhIdleState : IAnimationState<BulbHeadAnimator>
{
	private static readonly string[] s_IdleStates =
	{
		"idle 0",
		"idle 1"

	};

	public bool HasFinished(BulbHeadAnimator animator)
	{
		return false;
	}

	public void Execute(BulbHeadAnimator animator)
	{
		int healthSet = animator.enemyController.health >= 39 ? 0 : 1;
		string state = s_IdleStates[healthSet];
		if (animator.IsPlayingAnimation(state)) return;

		animator.animator.Play(state, 0, 0);
	}
}
