using UnityEngine;

/// <summary>
/// Launched by Torchcoat along its forward; hurts the player it hits, or leaves fire where it
/// lands, then is gone.
/// </summary>
public class TorchcoatProjectile : MonoBehaviour
{
    [SerializeField]
    private float hitDamage = 10, fireDuration = 3, fireDamage = 20;
    [SerializeField]
    private GameObject firePrefab;
    private HealthSystem hs;

    public void SetProjectile(float force, HealthSystem hs)
    {
        this.hs = hs;
        GetComponent<Rigidbody>().AddForce(transform.forward * force, ForceMode.Impulse);
    }

    private void OnCollisionEnter(Collision collision)
    {
        if (collision.collider.CompareTag("Player"))
        {
            hs.EnemyHit(hitDamage);
        }
        else
        {
            GameObject fire = Instantiate(firePrefab, transform.position, Quaternion.identity);
            // The fire gets the player's health system only from here.
            fire.GetComponent<TorchcoatFire>().SetTorchcoatFire(fireDuration, fireDamage, hs);
        }
        Destroy(gameObject);
    }
}
