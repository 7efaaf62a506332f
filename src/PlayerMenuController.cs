/*
 * Handles the in-game menu keys. The Menu action opens the pause screen through PauseService
 * unless its pause lock is held, and the Hints action toggles the hints object. Resume, Options
 * and Quit are public handlers, and Resume ends the pause screen coroutine.
 */
using System.Collections;
using UnityEngine;

public class PlayerMenuController : MonoBehaviour
{
    public GameObject pauseMenu;
    public GameObject hints;
    public GameObject optionsMenuPrefab;
    
    
    private InputManager inputManager;
    private PauseService pauseService;

    private bool resumeButtonPressed;

    private void Start()
    {
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        pauseService = ServiceLocatorSingleton.Instance.GetPauseService();
        resumeButtonPressed = false;
    }

    private void Update()
    {
        if (inputManager.GetKeyDown(ActionKey.Menu) && !pauseService.pauseLock.IsLocked)
            pauseService.DoWhilePaused(ShowPauseScreen());
        if (inputManager.GetKeyDown(ActionKey.Hints))
            FlipHints();
    }

    private IEnumerator ShowPauseScreen()
    {
        resumeButtonPressed = false;
        pauseMenu.SetActive(true);
        // Skips the frame of the opening press so it is not read as the closing one. The screen
        // then stays up until Menu is pressed again or Resume sets the flag.
        yield return null;
        yield return new WaitUntil(() => inputManager.GetKeyDown(ActionKey.Menu) || resumeButtonPressed);
        pauseMenu.SetActive(false);
        resumeButtonPressed = false;
    }

    private void FlipHints()
    {
        hints.SetActive(!hints.activeSelf);
    }

    public void Resume()
    {
        resumeButtonPressed = true;
    }

    public void Options()
    {
        Instantiate(optionsMenuPrefab, pauseMenu.transform);
    }

    public void Quit()
    {
        Application.Quit();
    }
}
