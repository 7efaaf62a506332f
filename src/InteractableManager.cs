/*
 * Tracks which interactables the player is currently inside and keeps at most one highlighted.
 * That is the most recently entered one, or a remaining one after the highlighted one is left. The
 * Interact key acts on the highlighted one.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class InteractableManager : MonoBehaviour
{
    private InputManager inputManager;
    private ISet<Interactable> activeInteractables = new HashSet<Interactable>();
    private Interactable highlightedInteractable;

    private void Start()
    {
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
    }

    public void EnteredInteractable(Interactable interactable)
    {
        // Repeated enter events are ignored, so a repeat does not move the highlight back to this
        // object.
        if (activeInteractables.Contains(interactable))
        {
            return;
        }

        activeInteractables.Add(interactable);
        SwitchForInteractable(interactable);
    }

    public void ExitedInteractable(Interactable interactable)
    {
        activeInteractables.Remove(interactable);
        if (interactable == highlightedInteractable)
        {
            // HashSet order is not defined, so which remaining interactable takes over is
            // arbitrary. An empty set gives null, which clears the highlight.
            var switchTo = activeInteractables.FirstOrDefault();
            SwitchForInteractable(switchTo);
        }
    }

    public void Update()
    {
        // A key press does nothing while the player is outside every interactable.
        if (inputManager.GetKeyDown(ActionKey.Interact) && highlightedInteractable != null)
        {
            highlightedInteractable.Interact();
        }
    }

    private void SwitchForInteractable(Interactable? newInteractable)
    {
        if (highlightedInteractable != null)
        {
            highlightedInteractable.Highlight(false);
        }
        if (newInteractable != null)
        {
            newInteractable.Highlight(true);
        }
        // The old one is unhighlighted before the new one is highlighted, so passing the same
        // object again leaves it highlighted.
        highlightedInteractable = newInteractable;
    }
}
