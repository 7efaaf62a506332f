/*
 * Trigger volume that asks the TutorialManager on the entering Player-tagged object or its
 * children to show tutorialIndex, passing itself so it can be destroyed.
 */
using UnityEngine;

public class TutorialTrigger : MonoBehaviour
{
    public int tutorialIndex;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Player"))
        {
            TutorialManager tutorialManager = other.GetComponentInChildren<TutorialManager>();
            if (tutorialManager != null)
            {
                tutorialManager.ShowTutorial(tutorialIndex, gameObject);
            }
        }
    }
}
