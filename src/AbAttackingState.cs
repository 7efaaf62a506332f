/*
 * Drives the Automabot's attack pose by holding the "Run_front 0" clip on Animator layer 0.
 * AutomabotuAnimator calls Execute every frame while this state is current. HasFinished never
 * reports completion, so the state lasts until Idle or ChargeUp replaces it. Execute does nothing
 * while that clip is within its first pass; otherwise it replays it from the layer's current
 * progress. OnStart does nothing, so the first Execute starts the clip.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class AbAttackingState : IAnimationState<AutomabotuAnimator>
{
    private static readonly Dictionary<int, string[]> s_AttackStates = new()
    {
        {
            0, new[]
            {
                "attack 0",
                "Charge_up_back 0",
                "Charge_up_left 0",
                "Charge_up_right 0"
            }
        },
        {
            1, new[]
            {
                "attack 1",
                "Charge_up_back 1",
                "Charge_up_left 1",
                "Charge_up_right 1"
            }
        },
        { 2, new[] { "Charge_up_front 2", "Charge_up_back 2", "Charge_up_left 2", "Charge_up_right 2" } },
        { 3, new[] { "Charge_up_front 3", "Charge_up_back 3", "Charge_up_left 3", "Charge_up_right 3" } }
    };

    private string GetRelevantAnimation(AutomabotuAnimator animator)
    {
        // Health at or above 39 selects set 0 and anything lower selects set 1. For example,
        // health 39 gives "attack 0" and its charge-ups, and health 38 gives the "1" variants.
        int healthSet = animator.enemyController.health >= 39 ? 0 : 1;

        string[] attackSet = s_AttackStates[healthSet];
        // The integer overload of Random.Range excludes its upper bound, so a four-entry set
        // yields an index from 0 to 3.
        return attackSet[UnityEngine.Random.Range(0, attackSet.Length)];
    }

    public bool HasFinished(AutomabotuAnimator animator)
    {
        return false;
    }

    public void OnStart(AutomabotuAnimator animator)
    {
    }

    public void Execute(AutomabotuAnimator animator)
    {
        string runFront0 = "Run_front 0";
        if (animator.IsPlayingAnimation(runFront0)) return;

        AnimatorStateInfo currentAnimation = animator.animator.GetCurrentAnimatorStateInfo(0);
        // Progress past the first pass restarts the clip. For example, a current time of 0.4
        // resumes "Run_front 0" at 0.4, but 1.7 restarts it at 0.
        float normalizedTime = currentAnimation.normalizedTime <= 1 ? currentAnimation.normalizedTime : 0;

        animator.animator.Play(runFront0, 0, normalizedTime);
    }
}
