using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows a screen-wide image when the player takes damage and fades it out.
/// </summary>
public class FlashScreen : MonoBehaviour
{
    public Image image;
    [Range(0, 1)] public float flashAlpha = 0.5f;
    public float fadeDuration = 0.3f;

    public void TookDamage()
    {
        // A new hit restarts the fade from full flash.
        StopAllCoroutines();
        StartCoroutine(Fade());
    }

    private IEnumerator Fade()
    {
        var color = image.color;
        for (float time = 0; time < fadeDuration; time += Time.deltaTime)
        {
            color.a = Mathf.Lerp(flashAlpha, 0, time / fadeDuration);
            image.color = color;
            yield return null;
        }
        color.a = 0;
        image.color = color;
    }
}
