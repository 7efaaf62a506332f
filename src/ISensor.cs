/// <summary>
/// A yes/no condition. Reset and Disable do nothing unless a sensor overrides them.
/// </summary>
public interface ISensor
{
    bool CheckSensor();
    public void Reset() { }
    public void Disable() { }
}
