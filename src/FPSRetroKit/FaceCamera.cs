/*
 * Each frame turns this object to the main camera's forward direction with the vertical part
 * removed, so it only turns about the vertical axis.
 */
using UnityEngine;

namespace FPSRetroKit
{
    public class FaceCamera : MonoBehaviour
    {
        private Vector3 cameraDirection;

        // Update is called once per frame
        void Update()
        {
            cameraDirection = Camera.main.transform.forward;
            cameraDirection.y = 0;
            transform.rotation = Quaternion.LookRotation(cameraDirection);
        }
    }
}
