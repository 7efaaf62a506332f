/*
 * Moves a 2D player by overwriting its velocity each frame with the move axis times walkSpeed. An
 * axis of (1, 0) gives (10, 0) at the default speed, and releasing input stops the player at once.
 */
using UnityEngine;

public class LabPlayerMoveController : MonoBehaviour
{
    public float walkSpeed = 10;

    private InputManager inputManager;
    private Rigidbody2D playerRigidbody;

    private void Start()
    {
        inputManager = ServiceLocatorSingleton.Instance.GetInputManager();
        playerRigidbody = GetComponent<Rigidbody2D>();
    }

    private void Update()
    {
        Vector2 movement = inputManager.GetMoveAxis() * walkSpeed;
        playerRigidbody.velocity = movement;
    }
}
