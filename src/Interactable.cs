/*
 * Base for things the player can use in 2D areas. A Player-tagged collider entering or leaving the
 * trigger registers or unregisters the object with the manager, which handles highlighting and
 * calls Interact on a key press.
 */
using UnityEngine;
using UnityEngine.Tilemaps;

[RequireComponent(typeof(TilemapCollider2D))]
public abstract class Interactable : MonoBehaviour
{
    public TilemapRenderer highlight;
    public InteractableManager manager;

    public abstract void Interact();

    private void OnTriggerEnter2D(Collider2D other)
    {
        MovedNearInteractable(other, entered: true);
    }

    private void OnTriggerExit2D(Collider2D other)
    {
        MovedNearInteractable(other, entered: false);
    }

    private void MovedNearInteractable(Collider2D other, bool entered)
    {
        if (!other.CompareTag("Player"))
        {
            return;
        }
        if (entered)
        {
            manager.EnteredInteractable(this);
        }
        else
        {
            manager.ExitedInteractable(this);
        }
    }

    public void Highlight(bool shouldHighlight)
    {
        // Shows or hides the separate tilemap renderer used as the highlight.
        highlight.enabled = shouldHighlight;
    }
}
