using UnityEngine;

public class WinMenuScript : MonoBehaviour
{
    private void Start()
    {
        // Frees and shows the cursor so the menu buttons can be clicked.
        Cursor.lockState = CursorLockMode.None; // ak je kurzor uzamknutý
        Cursor.visible = true; // ak je kurzor skrytý
    }
    
    public void QuitGame()
    {
        Application.Quit();
    }
}
