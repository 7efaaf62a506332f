/*
 * Turns a scene object into a grapple target after the player has been near it long enough. The
 * beam and animation switch on when the player comes within activationRange. Once the accumulated
 * time passes activationTime, the object is tagged GrapplePoint and stops checking.
 */
using UnityEngine;

public class GrapplePoint : MonoBehaviour
{
    [SerializeField]
    private GameObject lightBeam;
    private Transform player;
    [SerializeField]
    private float activationRange = 5f;
    [SerializeField]
    private float activationTime = 0.5f;
    private bool activated;
    private Animation grappleAnimation;
    private float activationTimer;

    private void Start()
    {
        player = GameObject.Find("Player").transform;
        grappleAnimation = GetComponent<Animation>();
    }

    private void Update()
    {
        if(!activated && Vector3.Distance(transform.position, player.position) <= activationRange){
            lightBeam.SetActive(true);
            grappleAnimation.enabled = true;
            // The timer only grows while the player is in range and is never reset, so time spent
            // near the point adds up across visits.
            if (activationTimer < activationTime){
                activationTimer += Time.deltaTime;
            }else{
                transform.tag = "GrapplePoint";
                activated = true;
            }
        }
    }
}
