/*
 * Stretches rope sprites between two points: Connect places the rope at origin, turns it toward
 * destination and sets length to their distance.
 */
using UnityEngine;

public class RopeRendering : MonoBehaviour
{
    [SerializeField] SpriteRenderer[] spriteRenderers;
    public float length = 1;
    const float c_WidthPerUnit = 5f;

    void Update()
    {
        Resize();
    }

    void Resize()
    {
        foreach (var spriteRenderer in spriteRenderers)
        {
            // Width is length × 5, so a rope 2 units long is 10 wide, while height stays 1. Update
            // repeats this each frame, so changes to length take effect.
            spriteRenderer.size = new Vector2(length * c_WidthPerUnit, 1);
        }
    }

    public void Connect(Vector3 origin, Vector3 destination)
    {
        transform.position = origin;
        transform.LookAt(destination);
        length = (destination - origin).magnitude;
        Resize();
    }
}
