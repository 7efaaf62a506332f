/*
 * Door that opens when the player bumps it while holding the matching key. The key is checked in
 * the player's InventorySystem and removed as the door opens.
 */
using UnityEngine;

public class KeyedDoorController : MonoBehaviour
{
    public KeyEnum keyToUnlock;
    public BoxCollider boxCol;
    public Animator animator;

    private bool isOpen;

    private void Start()
    {
        isOpen = false;
        // Replaces any Animator assigned in the Inspector with the one on this object.
        animator = GetComponent<Animator>();
    }

    private void OnCollisionEnter(Collision other)
    {
        if (!other.transform.CompareTag("Player") || isOpen)
        {
            return;
        }

        InventorySystem inventorySystem = other.gameObject.GetComponent<InventorySystem>();
        if (inventorySystem != null && inventorySystem.HasKey(keyToUnlock))
        {
            UnlockAndOpen(other);
        }
    }

    private void UnlockAndOpen(Collision other)
    {
        // isOpen blocks later collisions from repeating the unlock, and disabling boxCol stops
        // that collider from blocking while the OpenDoor trigger plays.
        isOpen = true;
        boxCol.enabled = false;
        animator.SetTrigger("OpenDoor");

        InventorySystem inventorySystem = other.gameObject.GetComponent<InventorySystem>();
        if (inventorySystem != null)
        {
            inventorySystem.RemoveKey(keyToUnlock);
        }

    }
}
