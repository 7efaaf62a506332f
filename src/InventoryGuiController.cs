/*
 * Runs the inventory screen for InventorySystem, which calls OnUpdate each frame and hosts the
 * coroutine. Pressing the Inventory action starts ShowInventoryScreen. It waits until the punch,
 * movement, inventory and pause locks are all free, then holds all four while the page is open.
 * The page closes on the Menu or Inventory action, and the open and close callbacks let the owner
 * load and save its slot state around it.
 */
using System;
using System.Collections;
using UnityEngine;

public class InventoryGuiController
{
    private readonly InputManager input;
    private readonly GameObject inventoryPage;
    private readonly Action onInventoryOpen;
    private readonly Action onInventoryClose;
    private readonly WeaponController weaponSystem;
    private readonly MoveSystem moveSystem;
    private readonly PauseService pauseService;
    private readonly FrameLock inventoryFrameLock = new FrameLock();

    public InventoryGuiController(InputManager inputManager, GameObject inventoryPage, WeaponController weaponSystem, MoveSystem moveSystem, Action onInventoryOpen, Action onInventoryClose)
    {
        input = inputManager;
        this.inventoryPage = inventoryPage;
        this.onInventoryOpen = onInventoryOpen;
        this.onInventoryClose = onInventoryClose;
        this.weaponSystem = weaponSystem;
        this.moveSystem = moveSystem;
        pauseService = ServiceLocatorSingleton.Instance.GetPauseService();
    }

    public void OnUpdate(InventorySystem inventorySystem)
    {
        // inventoryFrameLock is held for the whole display, so presses made while the page is up
        // are left to the closing wait.
        if (input.GetKeyDown(ActionKey.Inventory) && !inventoryFrameLock.IsLocked)
            inventorySystem.StartCoroutine(ShowInventoryScreen());
    }

    private IEnumerator ShowInventoryScreen()
    {
        yield return new WaitWhile(() =>weaponSystem.punchLock.IsLocked || 
                                        moveSystem.generalMoveLock.IsLocked ||
                                        inventoryFrameLock.IsLocked ||
                                        pauseService.pauseLock.IsLocked);
        // The four locks are disposed in reverse order when the block exits, after
        // onInventoryClose has run.
        using (inventoryFrameLock.Lock())
        using (weaponSystem.punchLock.Lock())
        using (moveSystem.generalMoveLock.Lock())
        using (pauseService.pauseLock.Lock())
        {
            inventoryPage.SetActive(true);
            Cursor.lockState = CursorLockMode.Confined;
            Cursor.visible = true;
            
            onInventoryOpen();

            // Waits a frame so the Inventory press that opened the page is not read as the one
            // that closes it.
            yield return null;
            yield return new WaitUntil(() => input.GetKeyDown(ActionKey.Menu) || input.GetKeyDown(ActionKey.Inventory));
            
            inventoryPage.SetActive(false);
            Cursor.lockState = CursorLockMode.Locked;
            Cursor.visible = false;
            
            onInventoryClose();
        }
        yield return null;
    }
}
