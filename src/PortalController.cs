/*
 * Any collider entering this trigger loads the scene named sceneName.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class PortalController : MonoBehaviour
{
    public string sceneName;

    void OnTriggerEnter(Collider other)
    {
        SceneManager.LoadScene(sceneName);
    }
}
