/*
 * Plays the BulbHead attack clip that matches its health band, and reports finished once that
 * clip's first pass ends.
 */
using UnityEngine;

public class BhAttackingState : IAnimationState<BulbHeadAnimator>
{
	private static readonly string[] s_AttackStates =
	{
		"attack 0",
		"attack 1"
	};

	private string GetRelevantAnimation(BulbHeadAnimator animator)
	{
		// Health at or above 39 gives "attack 0"; anything lower gives "attack 1".
		int healthSet = animator.enemyController.health >= 39 ? 0 : 1;
		return s_AttackStates[healthSet];
	}

	public bool HasFinished(BulbHeadAnimator animator)
	{
		return animator.HasAnimationEnded(GetRelevantAnimation(animator));
	}

	public void OnStart(BulbHeadAnimator animator)
	{
		string animation = GetRelevantAnimation(animator);
		animator.animator.Play(animation, 0, 0);
	}

	public void Execute(BulbHeadAnimator animator)
	{
		string animation = GetRelevantAnimation(animator);
		// If health crosses the threshold mid-attack, the new clip starts at the old clip's
		// progress. For example, a drop from 40 to 30 at time 0.5 plays "attack 1" from 0.5.
		if (animator.IsPlayingAnimation(animation)) return;

		AnimatorStateInfo currentAnimation = animator.animator.GetCurrentAnimatorStateInfo(0);
		float normalizedTime = currentAnimation.normalizedTime;

		animator.animator.Play(animation, 0, normalizedTime);
	}
}
