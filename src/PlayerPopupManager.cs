/*
 * Shows the popup at the given index and hides it after the given number of seconds through a
 * coroutine; an out-of-range index is ignored.
 */
using System.Collections;
using UnityEngine;

public class PlayerPopupManager : MonoBehaviour
{
    public GameObject[] popups;

    public void ShowPopup(int index, float duration)
    {
        if (index >= 0 && index < popups.Length)
        {
            GameObject popup = popups[index];
            popup.SetActive(true);

            // Deaktivovanie pop-up okna po danom čase
            StartCoroutine(HidePopupAfterDelay(popup, duration));
        }
    }
    private IEnumerator HidePopupAfterDelay(GameObject popup, float duration)
    {
        yield return new WaitForSeconds(duration);
        popup.SetActive(false);
    }
}
