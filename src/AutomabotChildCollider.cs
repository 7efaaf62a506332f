/*
 * Passes collisions on this child object to the Automabot component on its parent.
 */
using UnityEngine;

public class AutomabotChildCollider : MonoBehaviour
{
    Automabot automabot;
    private void Start()
    {
        automabot = transform.parent.GetComponent<Automabot>();
    }
    private void OnCollisionEnter(Collision collision)
    {
        automabot.OnCollisionEnter(collision);
    }
}
