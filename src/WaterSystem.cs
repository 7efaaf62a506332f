/*
 * Tracks a water amount that starts full in Awake and can be topped up to a cap.
 */
using UnityEngine;

public class WaterSystem : MonoBehaviour
{
    public int maxWater = 10;
    public int CurrentWater { get; private set; }

    private void Awake()
    {
        this.CurrentWater = this.maxWater;
    }

    public void AddWater(int value)
    {
        // Caps the amount at maxWater: with a maximum of 10 and 8 held, adding 5 gives 10.
        this.CurrentWater = Mathf.Min(this.CurrentWater + value, this.maxWater);
    }

    public bool HasWater()
    {
        return this.CurrentWater > 0;
    }
}
