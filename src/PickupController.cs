/*
 * Base for collectible items. A Player-tagged collider that the subclass accepts plays the pickup
 * animation and gets the subclass effect, and then the item is destroyed.
 */
using UnityEngine;

public abstract class PickupController : MonoBehaviour
{
    private bool wasPickedUpAlready = false;
    protected abstract bool IsEligibleForPickup(GameObject player);

    protected abstract void OnPickup(GameObject player);

    public void OnTriggerEnter(Collider other)
    {
        if (!other.CompareTag("Player") || wasPickedUpAlready || !IsEligibleForPickup(other.gameObject)) return;
        
        // The flag blocks a second collection by another trigger event before Destroy takes
        // effect.
        wasPickedUpAlready = true;
        
        Present(other.gameObject);
        OnPickup(other.gameObject);
        Destroy(gameObject);
    }
    
    private void Present(GameObject player)
    {
        player.GetComponent<PlayerAnimator>().Pickup();
    }
}
