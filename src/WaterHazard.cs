/*
 * While a Player-tagged collider stays in this trigger, deals damageRate per second to its
 * HealthSystem, scaled by frame time.
 */
using UnityEngine;

public class WaterHazard : MonoBehaviour
{
    public float damageRate = 0.1f;

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            HealthSystem player = other.GetComponent<HealthSystem>();
            if (player != null)
            {
                player.EnemyHit(damageRate * Time.deltaTime);
            }
        }
    }
}
