/*
 * Picks one of four sprites or animation clips from the world-space bearing of the main camera
 * around this object, giving a billboard that looks different from each side. The angle is taken
 * each frame and sorted into a quarter, and ChangeSprite shows that index.
 */
using UnityEngine;

namespace FPSRetroKit
{
    public class StaticBillboardChange : MonoBehaviour
    {
        [SerializeField] private Sprite[] sprites;
        [SerializeField] private AnimationClip[] anims;
        [SerializeField] private bool isAnimated;

        private Animator anim;
        private SpriteRenderer sr;

        private float angle;

        void Awake()
        {
            anim = GetComponent<Animator>();
            sr = GetComponent<SpriteRenderer>();
        }

        void Update()
        {
            angle = GetAngle();

            // Play back sprites
            if (angle >= 225f && angle <= 315f)
            {
                ChangeSprite(0);
            }
            else if (angle < 225f && angle > 135f)
            {
                ChangeSprite(1);
            }
            else if (angle <= 135f && angle >= 45f)
            {
                ChangeSprite(2);
            }
            else if ((angle < 45f && angle > 0f) || (angle > 315f && angle < 360f))
            {
                ChangeSprite(3);
            }
        }

        void ChangeSprite(int index)
        {
            if (isAnimated)
            {
                // The animator state is looked up by the clip's name, so each clip needs a
                // matching state.
                anim.Play(anims[index].name);
            }
            else
            {
                sr.sprite = sprites[index];
            }
        }

        float GetAngle()
        {
            var direction = Camera.main.transform.position - transform.position;
            // Atan2 gives -180 to 180 degrees, and adding 180 shifts it to 0–360. A camera on +x
            // gives 180 (index 1), and one on +z gives 270 (index 0).
            return Mathf.Atan2(direction.z, direction.x) * Mathf.Rad2Deg + 180;
        }
    }
}
