/*
 * Animates the grapple pull on the hand Animator as a generator stepped once per frame. OnStart
 * records the water level and creates the generator, and Execute advances it by one step. The
 * generator plays a grapple clip through once, then loops a hold clip. HasFinished is always
 * false, so PlayerAnimator leaves this state only through PullRelease or another trigger. Once the
 * state is left, Execute is no longer called and the generator stops advancing.
 */
using System.Collections.Generic;

public class PlayerPullState : IAnimationState<PlayerAnimator>
{
    private static readonly string[] s_PullInit =
    {
        "grapple0",
        "grapple1",
        "grapple2",
        "grapple3",
        "grapple4",
        "grapple5"
    };

    private static readonly string[] s_PullHold =
    {
        "grapple-hold0",
        "grapple-hold1",
        "grapple-hold2",
        "grapple-hold3",
        "grapple-hold4",
        "grapple-hold5"
    };

    /// <summary>
    /// This is the water reading from the previous check; HasWaterLevelChanged compares against it
    /// and then overwrites it.
    /// </summary>
    private int currentWaterLevel;

    private IEnumerator<bool> pullExecutor;

    public bool HasFinished(PlayerAnimator animator)
    {
        return false;
    }

    public void OnStart(PlayerAnimator animator)
    {
        currentWaterLevel = animator.waterSystem.CurrentWater;
        pullExecutor = PullExecutor(animator);
    }

    public void Execute(PlayerAnimator animator)
    {
        // The null check covers Execute running before any OnStart.
        pullExecutor?.MoveNext();
    }

    private IEnumerator<bool> PullExecutor(PlayerAnimator animator)
    {
        string pullInitAnimation = ChooseCorrectAnimation(animator, s_PullInit);
        animator.handAnimator.Play(pullInitAnimation, 0, 0);

        // The first step only starts the clip. End checks begin on the next frame, once the
        // Animator has entered the state.
        yield return true;
        while (!animator.HasAnimationEnded(pullInitAnimation, true))
        {
            if (HasWaterLevelChanged(animator))
            {
                pullInitAnimation = ChooseCorrectAnimation(animator, s_PullInit);
                float currentTime = animator.handAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                // On a water change, the clip is replayed at its current normalized time, so its
                // progress carries over.
                animator.handAnimator.Play(pullInitAnimation, 0, currentTime);
            }

            yield return true;
        }

        string holdAnimation = ChooseCorrectAnimation(animator, s_PullHold);
        animator.handAnimator.Play(holdAnimation, 0, 0);

        // The hold clip restarts from 0 whenever it ends or the water level changes. The loop
        // continues while pullExecutor stays set.
        while (pullExecutor != null)
        {
            if (HasWaterLevelChanged(animator))
            {
                holdAnimation = ChooseCorrectAnimation(animator, s_PullHold);
                animator.handAnimator.Play(holdAnimation, 0, 0);
            }

            if (animator.HasAnimationEnded(holdAnimation, true))
                animator.handAnimator.Play(holdAnimation, 0, 0);

            yield return true;
        }
    }

    private string ChooseCorrectAnimation(PlayerAnimator animator, IReadOnlyList<string> animationSet)
    {
        // 10 / 2 is integer division giving 5, so this returns the last entry of either six-entry
        // set.
        return animationSet[10 / 2];
    }

    private bool HasWaterLevelChanged(PlayerAnimator animator)
    {
        int currentWater = animator.waterSystem.CurrentWater;

        bool hasWaterLevelChanged = currentWaterLevel != currentWater;
        currentWaterLevel = currentWater;

        return hasWaterLevelChanged;
    }
}
