using UnityEngine;

public class Scaler : MonoBehaviour
{
    public float fudge = 0.8f;

    // Start is called before the first frame update
    void Start()
    {
        float width = Screen.width;
        float spriteWidth = GetComponent<SpriteRenderer>().sprite.rect.width;
        // Scales the sprite so its pixel width matches the screen width, then shrinks it by fudge,
        // e.g. 1920 / 480 * 0.8 = 3.2.
        float scale = width / spriteWidth;
        transform.localScale = Vector3.one * scale * fudge;
    }
}
