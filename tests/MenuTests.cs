/*
 * Drives the inventory, pause and options menus, popups, tutorials, level exits and the lab
 * through typed keys and "click" commands. Each test checks what every screen shows and what it
 * does to Time.timeScale, the cursor lock, the player's enabled components and the active scene.
 * Every test reloads a scene first, through PlayerTests.Start or Scenes.Start. A pausing screen is
 * recognised by timeScale 0, and its closing by timeScale returning to 1.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static PlayerTests;

/// <summary>The inventory, the menus, popups and tutorials, the level exits and the lab.</summary>
public class MenuTests
{
    /// <summary>
    /// Returns the sprite name in the named slot's Image, or null when the slot has no sprite, so
    /// empty and filled slots can be compared.
    /// </summary>
    static string Sprite(string slot) => GameObject.Find(slot).GetComponent<Image>().sprite?.name;

    [Fact]
    public void InventoryMovesSeedsIntoMutationsAndGrantsTheirAugments()
    {
        var player = Start();
        var inventory = player.GetComponent<InventorySystem>();
        // Walking right for 200 frames gathers the seeds that the slot checks below expect.
        Host.Execute("hold D 200");

        // Opening the inventory pauses the game and frees the cursor.
        Host.Execute("hold I");
        Assert.True(inventory.inventoryPage.activeSelf);
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.Equal("seed_Vines", Sprite("InventorySlot0"));

        // A move takes two clicks, first the source slot and then the target. The description then
        // names the seed, the body part and the augment it grants.
        Host.Execute("click Slot 0");
        Host.Execute("click Mutation Head");
        Assert.Equal("seed_Vines", Sprite("MutationSlotHead"));
        Assert.Equal("Vines on the Head: GraspingVines", GameObject.Find("Description").GetComponent<TMPro.TMP_Text>().text);

        // Refused: inventory to inventory, and onto a filled mutation slot.
        Host.Execute("click Slot 1");
        // Slot 1 then Slot 2 is an inventory-to-inventory move. Slot 1 then Mutation Head targets
        // the Head, which already holds Vines. Both moves are refused, so all three sprites stay.
        Host.Execute("click Slot 2");
        Host.Execute("click Slot 1");
        Host.Execute("click Mutation Head");
        Assert.Equal("seed_Wood", Sprite("InventorySlot1"));
        Assert.Equal("seed_Mushroom", Sprite("InventorySlot2"));
        Assert.Equal("seed_Vines", Sprite("MutationSlotHead"));

        Host.Execute("hold I");
        Assert.False(inventory.inventoryPage.activeSelf);
        Assert.Equal(1, Time.timeScale);
        // Read after closing, the one seed on the Head gives GraspingVines.
        Assert.Equal(new[] { AugmentEnum.GraspingVines }, inventory.GetMutations());

        // Closing with Esc keeps the moves made too, and does not pause.
        Host.Execute("wait 2");
        // On reopening, the seed moved to the LeftArm adds GroundStomp. The list is sorted so the
        // check does not depend on its order.
        Host.Execute("hold I");
        Host.Execute("click Slot 0");
        Host.Execute("click Mutation LeftArm");
        Host.Execute("hold Escape");
        Assert.False(inventory.inventoryPage.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(new[] { AugmentEnum.GraspingVines, AugmentEnum.GroundStomp }, inventory.GetMutations().OrderBy(a => a));

        // I during a punch opens the page once the punch is over, and I closes it.
        Host.Execute("hold Mouse0");
        Host.Execute("hold I");
        Host.Execute("wait 120");
        Assert.True(inventory.inventoryPage.activeSelf);
        Host.Execute("hold I");
        Assert.False(inventory.inventoryPage.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PauseStopsThePlayerUntilEscOrResume()
    {
        var player = Start();
        var pauseMenu = player.GetComponent<PlayerMenuController>().pauseMenu;

        Host.Execute("hold Escape");
        // The menu is checked one frame after the key.
        Host.Execute("wait 1");
        Assert.True(pauseMenu.activeSelf);
        Assert.Equal(0, Time.timeScale);
        // Pausing disables movement, the weapon and augments, so 30 frames of W leave z at 0.
        Assert.False(player.GetComponent<MoveSystem>().enabled);
        Assert.False(player.GetComponent<WeaponController>().enabled);
        Assert.False(player.GetComponent<AugmentSystem>().enabled);
        Host.Execute("hold W 30");
        Assert.Equal(0, player.transform.position.z, 3);

        // A second Escape closes the menu and restores the time scale and movement.
        Host.Execute("hold Escape");
        Assert.False(pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);
        Assert.True(player.GetComponent<MoveSystem>().enabled);

        Host.Execute("wait 2");
        Host.Execute("hold Escape");
        Host.Execute("wait 1");
        // The Resume button closes the menu just as Escape does.
        Host.Execute("click Resume");
        Assert.False(pauseMenu.activeSelf);
        Assert.Equal(1, Time.timeScale);

        // F1 toggles the hints: the first press hides them, and the second press, a frame later,
        // brings them back.
        Host.Execute("hold F1");
        Assert.Null(GameObject.Find("Hints"));
        Host.Execute("wait 1");
        Host.Execute("hold F1");
        Assert.NotNull(GameObject.Find("Hints"));

        Host.Execute("hold Escape");
        Host.Execute("click Quit");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void OptionsRebindAndVolumeTakeEffectOnApplyOnly()
    {
        var player = Start();
        // The mixer comes from the service locator, so the volume the options apply can be read.
        var mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        Host.Execute("hold Escape");
        Host.Execute("click Options");
        Host.Execute("wait 1");
        var rows = Object.FindObjectsOfType<OptionsKeyValuePairHandler>();
        // There is one row for each ActionKey value.
        Assert.Equal(System.Enum.GetValues<ActionKey>().Length, rows.Length);
        var jumpRow = rows.Single(r => r.actionKey == ActionKey.Jump);
        Assert.Equal("Space", jumpRow.buttonText.text);

        // A rebind shows "Press key" until the next key is pressed, and then shows that key's
        // name.
        Host.Execute("click Rebind Jump");
        Assert.Equal("Press key", jumpRow.buttonText.text);
        Host.Execute("hold K");
        Assert.Equal("K", jumpRow.buttonText.text);
        Host.Execute("click Volume 50");
        // Close discards the edits: Jump stays on Space and the volume stays at 100.
        Host.Execute("click Close");
        Assert.Equal(KeyCode.Space, ServiceLocatorSingleton.Instance.GetInputManager().GetKeymap()[ActionKey.Jump]);
        Assert.Equal(100, mixer.globalVolume);

        Host.Execute("click Options");
        Host.Execute("wait 1");
        Host.Execute("click Rebind Jump");
        Host.Execute("hold K");
        Host.Execute("click Volume 50");
        // Apply commits the edits and closes the options screen. After resuming, K jumps the
        // player above 1.3; its standing height is 1.
        Host.Execute("click Apply");
        Assert.Null(Object.FindObjectOfType<OptionsController>());
        Assert.Equal(50, mixer.globalVolume);
        Host.Execute("click Resume");
        Host.Execute("wait 2");
        Host.Execute("hold K");
        Host.Execute("wait 15");
        Assert.True(player.transform.position.y > 1.3f);
    }

    [Fact]
    public void PopupsShowForTheirTimeAndTutorialsShowInOrder()
    {
        var player = Start();
        // Walking left for 40 frames enters the popup trigger, which shows Popup0 and removes
        // itself. Popup0 is gone 130 frames later.
        Host.Execute("hold A 40");
        Assert.NotNull(GameObject.Find("Popup0"));
        Assert.Null(GameObject.Find("PopupTrigger"));
        Host.Execute("wait 130");
        Assert.Null(GameObject.Find("Popup0"));

        Host.Execute("click ShowPopup");
        // The doctor popup fades in: partly visible at 30 frames and opaque by 70. Its text
        // appears only after 130 frames, and by 370 it has faded out and the doctor is gone.
        var group = GameObject.Find("DoctorPopup").GetComponent<CanvasGroup>();
        Host.Execute("wait 30");
        Assert.InRange(group.alpha, 0.3f, 0.7f);
        Assert.Null(GameObject.Find("DoctorText"));
        Host.Execute("wait 40");
        Assert.Equal(1, group.alpha);
        Assert.Null(GameObject.Find("DoctorText"));
        Host.Execute("wait 60");
        Assert.NotNull(GameObject.Find("DoctorText"));
        Assert.Equal("DoctorTalkLoop", GameObject.Find("Doctor").GetComponent<Animator>().CurrentState);
        Host.Execute("wait 240");
        Assert.Equal(0, group.alpha);
        Assert.Null(GameObject.Find("Doctor"));

        // Tutorial 1 is passed first and waits; tutorial 0 shows and pauses until N.
        while (Time.timeScale > 0) Host.Execute("hold A");
        // Walking left stops once a tutorial pauses the game, near x = −11. Trigger 1 still exists
        // there, and tutorial 0 is the one shown.
        Assert.InRange(player.transform.position.x, -11.5f, -10.5f);
        Assert.NotNull(GameObject.Find("TutorialTrigger1"));
        Assert.NotNull(GameObject.Find("Tutorial0"));
        Assert.Equal(0, Time.timeScale);
        Host.Execute("hold N");
        Assert.Null(GameObject.Find("Tutorial0"));
        Assert.Equal(1, Time.timeScale);

        // Walking back right reaches tutorial 1, which also pauses; SkipTutorial resumes.
        Host.Execute("hold D 40");
        Assert.NotNull(GameObject.Find("Tutorial1"));
        Assert.Equal(0, Time.timeScale);
        Host.Execute("click SkipTutorial");
        Assert.Equal(1, Time.timeScale);
    }

    [Fact]
    public void PortalAndTerminalLoadTheirScene()
    {
        Start();
        // Holding D for 350 frames reaches the portal, which loads the Win scene and frees the
        // cursor. Its QuitGame button asks the application to quit.
        Host.Execute("hold D 350");
        Assert.Equal(Scenes.Win, SceneManager.GetActiveScene().name);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Host.Execute("click QuitGame");
        Assert.True(Application.quitRequested);

        var player = Start();
        var terminal = GameObject.Find("Terminal").GetComponent<TerminalController>();
        // Steps off the start point, then walks left until x is −29 or less, at the terminal.
        Host.Execute("hold W 20");
        while (player.transform.position.x > -29) Host.Execute("hold A");
        Host.Execute("wait 2");
        // Two frames in, the terminal plays its clip and shows its green button glowing and its
        // red one plain. Fifteen frames later the Win scene is loaded.
        Assert.Equal("TerminalAnim", terminal.animator.CurrentState);
        Assert.Equal("green_glow", terminal.greenButton.material.name);
        Assert.Equal("red_default", terminal.redButton.material.name);
        Host.Execute("wait 15");
        Assert.Equal(Scenes.Win, SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void LabPlayerWalksToTheDoorAndEntersTheLevel()
    {
        Scenes.Start(Scenes.Lab);
        var player = GameObject.Find("LabPlayer");
        var highlight = GameObject.Find("DoorHighlight").GetComponent<UnityEngine.Tilemaps.TilemapRenderer>();
        // D moves the lab player right past 0.5, and A moves it back.
        Host.Execute("hold D 6");
        Assert.True(player.transform.position.x > 0.5f);
        Host.Execute("hold A 6");

        // Walking toward the door (W) turns the highlight on, and walking away (S) turns it off.
        Host.Execute("hold W 25");
        Assert.True(highlight.enabled);
        Host.Execute("hold S 25");
        Assert.False(highlight.enabled);

        Host.Execute("hold W 25");
        // E at the door loads Level1.
        Host.Execute("hold E");
        Assert.Equal(Scenes.Level1, SceneManager.GetActiveScene().name);
        var levelPlayer = GameObject.Find("Player");

        // The lab's services stay and the level's copy goes; a pause stops the level's player, not the lab's.
        Host.Execute("wait 2");
        Assert.Single(Object.FindObjectsOfType<PauseService>());
        Assert.Single(Object.FindObjectsOfType<InputManager>());
        Host.Execute("hold Escape");
        Host.Execute("wait 1");
        Assert.Equal(0, Time.timeScale);
        Assert.True(levelPlayer.GetComponent<PlayerMenuController>().pauseMenu.activeSelf);
        Host.Execute("hold W 10");
        // While paused, the level player's z stays at 0; after unpausing it passes 0.1.
        Assert.Equal(0, levelPlayer.transform.position.z, 3);
        Host.Execute("hold Escape");
        Host.Execute("hold W 10");
        Assert.Equal(1, Time.timeScale);
        Assert.True(levelPlayer.transform.position.z > 0.1f);
    }
}
