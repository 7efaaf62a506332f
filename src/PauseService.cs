using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PauseService : MonoBehaviour
{
    public readonly FrameLock pauseLock = new();

    /// <summary>
    /// The systems of the Player on screen, looked up when a pause starts.
    /// </summary>
    private List<MonoBehaviour> systemsToDisable;

    private void FindPlayerSystems()
    {
        var player = GameObject.FindGameObjectWithTag("Player");

        if (player == null)
        {
            return;
        }

        systemsToDisable = new()
        {
            player.GetComponent<MoveSystem>(),
            player.GetComponent<WeaponController>(),
            player.GetComponent<AugmentSystem>(),
        };
    }

    /// <summary>
    /// Executes a corutine while the game is paused
    /// </summary>
    /// <returns>false if cannot pause for now</returns>
    public bool DoWhilePaused(IEnumerator subroutine)
    {
        // Only one pause may run at a time.
        if (pauseLock.IsLocked)
        {
            return false;
        }

        StartCoroutine(PauseRoutine(subroutine));

        return true;
    }

    private IEnumerator PauseRoutine(IEnumerator subroutine)
    {
        using (pauseLock.Lock())
        {
            FindPlayerSystems();

            // With timeScale 0, the subroutine must wait in unscaled time or it never advances.
            Time.timeScale = 0f;
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;

            // Disables player input handling while paused.
            systemsToDisable.ForEach((system) => system.enabled = false);

            // needed because if the menu is activated this frame then 
            // the left click of the activation will propagate and be 
            // transmitted down the corutine before the menu has activated
            yield return null;

            yield return subroutine;

            Time.timeScale = 1f;
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;

            systemsToDisable.ForEach((system) => system.enabled = true);

            // needed for the opposite purpose as above
            yield return null;
        }
    }
}
