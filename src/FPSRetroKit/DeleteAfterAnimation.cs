using UnityEngine;

namespace FPSRetroKit
{
    public class DeleteAfterAnimation : MonoBehaviour
    {
        public float delay;
        // Start is called before the first frame update
        void Start()
        {
            // Lifetime is the layer-0 state's length plus delay; requires an Animator.
            Destroy(gameObject, GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length + delay);
        }
    }
}
