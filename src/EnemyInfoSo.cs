/*
 * Base asset shared by enemy types: a corpse sprite, health and vision tuning, and a factory for
 * the first AI activity that EnemyController runs.
 */
using UnityEngine;

public abstract class EnemyInfoSo : ScriptableObject
{
    [Header("Enemy config")]
    public Sprite deadBody;

    [Space(10), Header("Balance"), Range(0, 500)] 
    public float maxHealth;
    [Range(0, 50)]
    public float visionRange;

    public abstract IEnemyAiActivity GetActivity(EnemyController controller);
}
