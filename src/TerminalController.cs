/*
 * Level-exit terminal. When the player enters its trigger, it restarts the terminal animation and
 * waits until that state is advancing or has been left. It then switches the buttons to red plain
 * and green glowing, and loads newScene 0.2 seconds later.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class TerminalController : MonoBehaviour
{
    private string terminalAnimation = "TerminalAnim";
    public Animator animator;
    public string newScene;
    public Renderer redButton;
    public Renderer greenButton;
    public Material redDefaultMaterial;
    public Material greenDefaultMaterial;
    public Material redGlowMaterial;
    public Material greenGlowMaterial;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            StartCoroutine(FlipLeverAnimations());
        }
    }

    private IEnumerator FlipLeverAnimations()
    {
        animator.Play(terminalAnimation, layer: 0, normalizedTime: 0);
        // AnimatorStateInfo is a struct, so the wait condition takes a fresh one each time it runs.
        yield return new WaitUntil(() =>
        {
            AnimatorStateInfo relevantState = animator.GetCurrentAnimatorStateInfo(0);
            // A normalizedTime above zero shows the restarted state is advancing. The wait also
            // ends if the animator is no longer in that state.
            return relevantState.normalizedTime > 0 || !relevantState.IsName(terminalAnimation);
        });
        redButton.material = redDefaultMaterial;
        greenButton.material = greenGlowMaterial;
        yield return new WaitForSeconds(0.2f);
        SceneManager.LoadScene(newScene);
    }

    /// <summary>
    /// Sets the opposite look, red glowing and green plain, which is the look the coroutine
    /// switches away from.
    /// </summary>
    public void ResetButtonMaterials()
    {
        redButton.GetComponent<Renderer>().material = redGlowMaterial;
        greenButton.GetComponent<Renderer>().material = greenDefaultMaterial;
    }
}
