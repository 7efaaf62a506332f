using UnityEngine;

public class EnemyCollider : MonoBehaviour
{
    Automabot ec;
    private void Start()
    {
        // Needs an Automabot on the direct parent.
        ec = transform.parent.GetComponent<Automabot>();
    }
    private void OnCollisionEnter(Collision collision)
    {
        // Passes child collisions on so they can also end a dash.
        ec.OnCollisionEnter(collision);
    }
}
