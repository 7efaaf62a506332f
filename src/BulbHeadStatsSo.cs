/*
 * Project asset holding the Bulbhead's trigger range, reach, damage and swing delay. GetActivity
 * casts the enemy's animator to BulbHeadAnimator and hands it with this asset to a new
 * ChainSawManActivity.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "BulbHead", menuName = "ScriptableObjects/BulbHeadScriptableObject", order = 0)]
public class BulbHeadStatsSo : EnemyInfoSo
{
    [Header("Bulbhead specific config"), Range(0, 10)]
    public float attackTriggerRange;
    [Range(0, 10)]
    public float attackRange;
    public float attackDamage;
    [Range(0, 3)]
    public float attackDelayInSeconds;

    public override IEnemyAiActivity GetActivity(EnemyController controller)
    {
        BulbHeadAnimator bulbHeadAnimator = (BulbHeadAnimator)controller.animator;
        return new ChainSawManActivity(controller, this, bulbHeadAnimator);
    }
}
