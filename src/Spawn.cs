/*
 * Releases a fixed stock of three enemy types once the player is near. While the object found as
 * Player is within activationRange, each frame spawns at most one enemy of each type still in
 * stock, as a child of the spawner, and flings it with a random force. The counts only fall, so
 * the spawner empties once and then stays idle.
 */
using UnityEngine;

public class Spawn : MonoBehaviour
{
    [SerializeField]
    private float activationRange = 5f;
    [SerializeField]
    private byte numberOfBulbheads = 0;
    [SerializeField]
    private byte numberOfAutomabots = 0;
    [SerializeField]
    private byte numberOfTorchcoats = 0;
    private Transform player;
    [SerializeField] 
    private GameObject Bulbhead;
    [SerializeField] 
    private GameObject Automabot;
    [SerializeField] 
    private GameObject Torchcoat;

    private Rigidbody rb;
    Vector3 flingDirection;
    private float randomizedFling;
    [SerializeField]
    private float scatterMultiplier = 10f;
    // Start is called before the first frame update
    void Start()
    {
        player = GameObject.Find("Player").transform;
        rb = GetComponent<Rigidbody>();
        // Collisions between the player and the spawner are ignored, so the player can pass
        // through it.
        Physics.IgnoreCollision(player.GetComponent<Collider>(), GetComponent<Collider>());
    }

    // Update is called once per frame
    void Update()
    {

        // The range check is inclusive. A stock of 3 Bulbheads and 1 Torchcoat gives a Bulbhead
        // and a Torchcoat on the first frame in range, then one Bulbhead on each of the next two
        // frames.
        if(Vector3.Distance(transform.position, player.position) <= activationRange)//if player is in activation range
        {
            if (numberOfBulbheads > 0)
            {
                GameObject go = Instantiate(Bulbhead, transform);
                randomizedFling = Random.Range(-1.0f, 1.0f);
                // x and y each fall in [-scatterMultiplier, scatterMultiplier]; with 10, a roll of
                // 0.5 becomes a force of 5.
                flingDirection.x = randomizedFling * scatterMultiplier;
                randomizedFling = Random.Range(-1.0f, 1.0f);
                flingDirection.y = randomizedFling * scatterMultiplier;
                // The force flings the new enemy; flingDirection.z is never set, so it stays zero.
                go.GetComponent<Rigidbody>().AddForce(flingDirection);
                // A count is decremented only after it was checked to be positive, so the byte
                // never wraps.
                numberOfBulbheads--;
            }
            if (numberOfAutomabots > 0)
            {
                GameObject go = Instantiate(Automabot, transform);
                randomizedFling = Random.Range(-1.0f, 1.0f);
                flingDirection.x = randomizedFling * scatterMultiplier;
                randomizedFling = Random.Range(-1.0f, 1.0f);
                flingDirection.y = randomizedFling * scatterMultiplier;
                go.GetComponent<Rigidbody>().AddForce(flingDirection);
                numberOfAutomabots--;
            }
            if (numberOfTorchcoats > 0)
            {
                GameObject go = Instantiate(Torchcoat, transform);
                randomizedFling = Random.Range(-1.0f, 1.0f);
                flingDirection.x = randomizedFling * scatterMultiplier;
                randomizedFling = Random.Range(-1.0f, 1.0f);
                flingDirection.y = randomizedFling * scatterMultiplier;
                go.GetComponent<Rigidbody>().AddForce(flingDirection);
                numberOfTorchcoats--;
            }
        }
    }
}
