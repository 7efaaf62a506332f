/// <summary>
/// Contract between an animator and its states; OnStart defaults to doing nothing, so states may
/// leave it out.
/// </summary>
public interface IAnimationState<in TAnimator>
{
    public bool HasFinished(TAnimator animator);

    public void Execute(TAnimator animator);

    public void OnStart(TAnimator animator)
    {
    }
}
