/*
 * Interacting loads the scene named level1, which must be in the build's scene list.
 */
using UnityEngine.SceneManagement;

public class LevelDoorInteractable : Interactable
{
    public override void Interact()
    {
        SceneManager.LoadScene("level1");
    }
}
