/*
 * Animates a charged punch with two generators, one for the hands and one for the crosshair.
 * Execute steps both once per frame. OnStart resets the punch to Charging, switches hands and
 * primes both generators. Release moves it to Released and records whether the attack is heavy;
 * the generators react on their next step. The hand generator then plays a basic punch, or a
 * windup followed by a random heavy punch. Each generator clears its own field when done.
 * HasFinished is true once the punch is released and the hand sequence has cleared.
 */
using System;
using System.Collections.Generic;
using Unity.Mathematics;
using Random = Unity.Mathematics.Random;

public class PlayerPunchState : IAnimationState<PlayerAnimator>
{
    private const string c_LeftPunch = "punch-left";
    private const string c_RightPunch = "punch-right";

    private const string c_CrossHairIdle = "crossHairIdle";
    private const string c_CrossHairCharging = "crossHairCharge";
    private const string c_CrossHairFull = "crossHairFullCharge";

    private static readonly string[] s_LeftWindup =
    {
        "charging-punch-left 0",
        "charging-punch-left 1",
        "charging-punch-left 2",
        "charging-punch-left 3",
        "charging-punch-left 4",
        "charging-punch-left 5"
    };

    private static readonly string[] s_RightWindup =
    {
        "charging-punch-right 0",
        "charging-punch-right 1",
        "charging-punch-right 2",
        "charging-punch-right 3",
        "charging-punch-right 4",
        "charging-punch-right 5"
    };

    private static readonly string[] s_LeftChargeLoop =
    {
        "charging-punch-loop-left 0",
        "charging-punch-loop-left 1",
        "charging-punch-loop-left 2",
        "charging-punch-loop-left 3",
        "charging-punch-loop-left 4",
        "charging-punch-loop-left 5"
    };

    private static readonly string[] s_RightChargeLoop =
    {
        "charging-punch-loop-right 0",
        "charging-punch-loop-right 1",
        "charging-punch-loop-right 2",
        "charging-punch-loop-right 3",
        "charging-punch-loop-right 4",
        "charging-punch-loop-right 5"
    };

    private static readonly string[] s_LeftHeavyPunch =
    {
        "heavy-punch-left",
        "heavy-punch-left-up"
    };

    private static readonly string[] s_RightHeavyPunch =
    {
        "heavy-punch-right",
        "heavy-punch-right-up"
    };

    /// <summary>
    /// Moves from Charging to Released through Release and back to Charging on each OnStart; both
    /// generators read it.
    /// </summary>
    private PunchState currentPunchState;
    private int currentWaterLevel;
    private bool isCurrentAttackLeft;
    private bool isHeavyAttack;
    private IEnumerator<bool> crossHairExecutor;
    private IEnumerator<bool> handsExecutor;

    /// <summary>
    /// The +1 keeps the seed nonzero, which Unity.Mathematics.Random requires. Milliseconds 0 to
    /// 999 give seeds 1 to 1000.
    /// </summary>
    private Random rng;

    public PlayerPunchState()
    {
        isCurrentAttackLeft = false;
        currentPunchState = PunchState.Charging;

        crossHairExecutor = null;
        handsExecutor = null;

        rng = new Random((uint)DateTime.Now.Millisecond + 1);
    }

    public bool HasFinished(PlayerAnimator animator)
    {
        // Released alone is not enough; the hand sequence must also finish and clear
        // handsExecutor.
        return currentPunchState == PunchState.Released && handsExecutor == null;
    }

    public void OnStart(PlayerAnimator animator)
    {
        currentPunchState = PunchState.Charging;
        // The constructor sets this to false, so the first punch uses the left hand and later
        // punches alternate.
        isCurrentAttackLeft = !isCurrentAttackLeft;

        handsExecutor = HandExecutor(animator);
        // Priming the generators here starts the charge clips in the same frame as the trigger,
        // not on the next Update.
        handsExecutor.MoveNext();

        crossHairExecutor = CrossHairExecutor(animator);
        crossHairExecutor.MoveNext();
    }

    public void Release(PlayerAnimator animator, bool wasFullyCharged)
    {
        // This only sets flags. The crosshair and hand loops see them on their next step.
        currentPunchState = PunchState.Released;
        isHeavyAttack = wasFullyCharged;
    }

    public void Execute(PlayerAnimator animator)
    {
        // The null checks matter because each generator nulls its own field after finishing.
        crossHairExecutor?.MoveNext();
        handsExecutor?.MoveNext();
    }

    private bool HasWaterLevelChanged(PlayerAnimator animator)
    {
        int currentWater = animator.waterSystem.CurrentWater;

        bool hasWaterLevelChanged = currentWaterLevel != currentWater;
        currentWaterLevel = currentWater;

        return hasWaterLevelChanged;
    }

    private string PickCorrectAnimation(PlayerAnimator animator, IReadOnlyList<string> leftSet,
        IReadOnlyList<string> rightSet)
    {
        // totalSets is 5.0, so Ceiling and Floor both give 5. Either hand therefore uses index 5,
        // the last of each six-entry set.
        float totalSets = 10 / 2f;
        int suitableSet = isCurrentAttackLeft ? (int)Math.Ceiling(totalSets) : (int)Math.Floor(totalSets);

        return isCurrentAttackLeft ? leftSet[suitableSet] : rightSet[suitableSet];
    }

    private IEnumerator<bool> CrossHairExecutor(PlayerAnimator animator)
    {
        //Controls the animation speed
        float chargeSpeedInverse = 1 / animator.weaponSystem.chargeDuration;
        // Animator speed scales playback, so a one-second clip lasts chargeDuration seconds. For
        // example, a chargeDuration of 2 gives speed 0.5.
        animator.crossHairAnimator.speed = chargeSpeedInverse;
        animator.crossHairAnimator.Play(c_CrossHairCharging, 0, 0);

        yield return true;
        // The charge display ends when its clip finishes or the punch is released, whichever comes
        // first.
        while (
            !animator.HasAnimationEnded(c_CrossHairCharging, false) &&
            currentPunchState == PunchState.Charging)
            yield return true;

        // The speed is reset so the full-charge and idle clips play at normal rate.
        animator.crossHairAnimator.speed = 1;
        animator.crossHairAnimator.Play(c_CrossHairFull, 0, 0);

        yield return true;
        // The full-charge clip keeps restarting until release. On an early release this loop is
        // skipped and the crosshair goes straight to idle.
        while (currentPunchState != PunchState.Released)
        {
            if (animator.HasAnimationEnded(c_CrossHairFull, false))
                animator.crossHairAnimator.Play(c_CrossHairFull, 0, 0);

            yield return true;
        }

        animator.crossHairAnimator.Play(c_CrossHairIdle, 0, 0);
        crossHairExecutor = null;
    }

    private IEnumerator<bool> HandExecutor(PlayerAnimator animator)
    {
        // The water level is recorded at the start, so the first HasWaterLevelChanged check
        // compares against the level when the punch began.
        currentWaterLevel = animator.waterSystem.CurrentWater;

        string chargeAnimation = PickCorrectAnimation(animator,s_LeftChargeLoop,s_RightChargeLoop);
        animator.handAnimator.Play(chargeAnimation, 0, 0);

        yield return true;
        // While charging, a water change swaps in the chosen loop clip at the same progress, and
        // an ended clip restarts from 0.
        while (currentPunchState == PunchState.Charging)
        {
            if (HasWaterLevelChanged(animator))
            {
                chargeAnimation = PickCorrectAnimation(animator,s_LeftChargeLoop,s_RightChargeLoop);
                float currentTime = animator.handAnimator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                animator.handAnimator.Play(chargeAnimation, 0, currentTime);
            }

            if (animator.HasAnimationEnded(chargeAnimation, true))
                animator.handAnimator.Play(chargeAnimation, 0, 0);

            yield return true;
        }

        // isHeavyAttack was set by Release. The chosen sub-sequence is stepped one frame at a time
        // through this generator.
        IEnumerator<bool> punchToExecute = isHeavyAttack ? HeavyAttack(animator) : BasicAttack(animator);

        while (punchToExecute.MoveNext()) yield return true;

        // Clearing this field is what lets HasFinished return true.
        handsExecutor = null;
    }

    private IEnumerator<bool> BasicAttack(PlayerAnimator animator)
    {
        // The basic punch has no water variants and only picks the clip for the current hand.
        string attackAnimation = isCurrentAttackLeft ? c_LeftPunch : c_RightPunch;

        animator.handAnimator.Play(attackAnimation, 0, 0);
        yield return true;

        while (!animator.HasAnimationEnded(attackAnimation, true)) yield return true;
    }

    private IEnumerator<bool> HeavyAttack(PlayerAnimator animator)
    {
        // The windup clip plays to its end before the heavy punch itself starts.
        string animationToPlay = PickCorrectAnimation(animator, s_LeftWindup, s_RightWindup);
        animator.handAnimator.Play(animationToPlay, 0, 0);

        yield return true;
        while (!animator.HasAnimationEnded(animationToPlay, true)) yield return true;

        // NextInt excludes its upper bound, so with two entries the result is 0 or 1. Both
        // heavy-punch arrays have two entries.
        int randomHeavyAttack = rng.NextInt(s_RightHeavyPunch.Length);
        string heavyAttackAnimation = isCurrentAttackLeft
            ? s_LeftHeavyPunch[randomHeavyAttack]
            : s_RightHeavyPunch[randomHeavyAttack];

        animator.handAnimator.Play(heavyAttackAnimation);

        yield return true;
        while (!animator.HasAnimationEnded(heavyAttackAnimation, true)) yield return true;
    }
}
