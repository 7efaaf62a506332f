/// <summary>
/// Always plays "idle10". It remembers the last water reading, starting at 10. While water is
/// unchanged, it restarts the clip from 0 only when not in a first pass. When water changes, it
/// replays the clip at the current normalized time, keeping its progress.
/// </summary>
public class PlayerIdleState : IAnimationState<PlayerAnimator>
{
    private static readonly string[] s_IdleStates =
    {
        "idle0",
        "idle1",
        "idle2",
        "idle3",
        "idle4",
        "idle5",
        "idle6",
        "idle7",
        "idle8",
        "idle9",
        "idle10"
    };

    private int lastWaterLevel = 10;

    public bool HasFinished(PlayerAnimator animator)
    {
        return false;
    }

    public void Execute(PlayerAnimator animator)
    {
        int currentWater = animator.waterSystem.CurrentWater;

        bool hasWaterLevelChanged = lastWaterLevel != currentWater;
        lastWaterLevel = currentWater;

        string state = s_IdleStates[10];

        if (!hasWaterLevelChanged)
        {
            if (animator.IsPlayingAnimation(state, true)) return;

            animator.handAnimator.Play(state, 0, 0);
            return;
        }

        float currentTime = animator.handAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
        animator.handAnimator.Play(state, 0, currentTime);
    }
}
