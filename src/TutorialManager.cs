/*
 * Shows tutorial canvases one at a time in index order and pauses the game with a zero time scale
 * while one is up. All canvases are hidden on Awake. SkipTutorial, also bound to the N key, hides
 * whichever canvases are active and resumes the game.
 */
using UnityEngine;

public class TutorialManager : MonoBehaviour
{
    public GameObject[] tutorialCanvases;

    private int currentTutorialIndex = 0;

    private void Awake()
    {
        foreach (var canvas in tutorialCanvases)
        {
            canvas.SetActive(false);
        }
    }
    public void ShowTutorial(int index, GameObject triggerObject)
    {
        // Only the next index in sequence is accepted, so entering trigger 2 before trigger 1 does
        // nothing, and that trigger is kept for later.
        if (index == currentTutorialIndex && index < tutorialCanvases.Length && !tutorialCanvases[index].activeSelf)
        {
            tutorialCanvases[index].SetActive(true);
            PauseGame();
            Destroy(triggerObject);
            currentTutorialIndex++;
        }
    }
    public void SkipTutorial()
    {
        for (int i = 0; i < tutorialCanvases.Length; i++)
        {
            if (tutorialCanvases[i].activeSelf)
            {
                tutorialCanvases[i].SetActive(false);
            }
        }
        ResumeGame();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.N)) // Test klavesa pre preskočenie popup-u
        {
            SkipTutorial();
        }
    }
    void PauseGame()
    {
        Time.timeScale = 0f;
    }

    void ResumeGame()
    {
        if (Time.timeScale == 0f)
        {
            Time.timeScale = 1f;
        }
    }

}
