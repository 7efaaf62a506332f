/// <summary>
/// Plays "Charge_up_front 0" once on start and reports finished when that clip's normalized time
/// passes 1; Execute does nothing.
/// </summary>
public class AbChargeUpState : IAnimationState<AutomabotuAnimator>
{
    private readonly string chargeState = "Charge_up_front 0";

    public bool HasFinished(AutomabotuAnimator animator)
    {
        return animator.HasAnimationEnded(chargeState);
    }

    public void Execute(AutomabotuAnimator animator)
    {
    }

    public void OnStart(AutomabotuAnimator animator)
    {
        animator.animator.Play(chargeState);
    }
}
