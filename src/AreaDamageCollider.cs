/*
 * Calls the parent Automabot's area damage on each physics step that a Player-tagged collider
 * stays in this trigger.
 */
using UnityEngine;

public class AreaDamageCollider : MonoBehaviour
{
    private Automabot automabot;

    private void Start()
    {
        automabot = GetComponentInParent<Automabot>();
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
            automabot.DealAreaDamage();
    }
}
