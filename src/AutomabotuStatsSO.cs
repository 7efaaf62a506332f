/*
 * Holds tuning values for the Automabotu enemy as a project asset. GetActivity pairs the asset
 * with the enemy's animator in a new AutomabotuActivity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "Automatobot", menuName = "ScriptableObjects/AutomabotScriptableObject", order = 1)]
public class AutomabotuStatsSO : EnemyInfoSo
{
    [Header("Automabotu specific config"), Range(0, 50)]
    public float chargeImpulse;
    [Range(0, 100)]
    public float damage;
    [Range(.5f, 5)]
    public float range;

    public override IEnemyAiActivity GetActivity(EnemyController controller)
    {
        // The hard cast throws InvalidCastException if the enemy's animator component is not an
        // AutomabotuAnimator.
        AutomabotuAnimator automabotuAnimator = (AutomabotuAnimator)controller.animator;
        return new AutomabotuActivity(controller, this, automabotuAnimator);
    }
}
