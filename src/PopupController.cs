/*
 * Shows a single animated popup. ShowPopup fades the canvas group in, starts the doctor and
 * background animations and hides the texts. FadeInCanvas then reveals the texts after textDelay
 * and hides everything once displayTime has passed since the fade ended. isPopupShown blocks a new
 * show until HidePopup clears it, and SetText writes the same message into every text component.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class PopupController : MonoBehaviour
{
    public Animator doctorAnimator;
    public Animator backgroundAnimator; 
    public CanvasGroup canvasGroup; 
    public float fadeInDuration = 1f; 
    public float displayTime = 5f;
    public float textDelay = 1f;
    public TMP_Text[] textComponents;

    private bool isPopupShown = false; // Indikator, či je popup okno už aktívne

    public void ShowPopup()
    {
        // Zabrániť viacnásobnému zobrazovaniu rovnakého popup okna
        if (!isPopupShown)
        {
            canvasGroup.alpha = 0f;
            // Blocking raycasts while the popup is shown keeps clicks from reaching the UI beneath
            // it; HidePopup turns this off again.
            canvasGroup.blocksRaycasts = true;
            StartCoroutine(FadeInCanvas());

            doctorAnimator.gameObject.SetActive(true);
            backgroundAnimator.gameObject.SetActive(true);

            doctorAnimator.Play("DoctorTalkLoop");
            backgroundAnimator.Play("BackgroundRollout");

            foreach (TMP_Text text in textComponents)
            {
                text.gameObject.SetActive(false);
            }
            isPopupShown = true; // Označí, že je popup okno aktívne
        }
    }

    private IEnumerator FadeInCanvas()
    {
        float currentTime = 0f;
        while (currentTime < fadeInDuration)
        {
            currentTime += Time.deltaTime;
            canvasGroup.alpha = Mathf.Lerp(0f, 1f, currentTime / fadeInDuration);
            yield return null;
        }
        // With displayTime 5 and textDelay 1, the texts appear 1 s after the fade and stay for 4
        // s, so the popup lasts fadeInDuration plus 5 s.
        yield return new WaitForSeconds(textDelay);

        foreach (TMP_Text text in textComponents)
        {
            text.gameObject.SetActive(true);
        }
        yield return new WaitForSeconds(displayTime - textDelay);
        HidePopup();
    }

    private void HidePopup()
    {
        doctorAnimator.gameObject.SetActive(false);
        backgroundAnimator.gameObject.SetActive(false);
        foreach (TMP_Text text in textComponents)
        {
            text.gameObject.SetActive(false);
        }
        canvasGroup.alpha = 0f;
        canvasGroup.blocksRaycasts = false;
        isPopupShown = false; // Označí, že popup okno už nie je aktívne
    }
    
    public void SetText(string message)
    {
        foreach (TMP_Text text in textComponents)
        {
            text.text = message;
        }
    }
}
