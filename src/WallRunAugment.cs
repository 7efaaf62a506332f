using UnityEngine;

/// <summary>
/// While airborne and touching an Environment-tagged wall, gravity is countered so the player keeps
/// its speed along the wall; leaving the wall or landing ends it.
/// </summary>
public class WallRunAugment : IAugment {
    private readonly MoveSystem moveSystem;
    private readonly Rigidbody rigidbody;
    private readonly WallRunConfig config;

    private Collider wall;

    public WallRunAugment(GameObject player, WallRunConfig wallRunConfig) {
        moveSystem = player.GetComponent<MoveSystem>();
        rigidbody = player.GetComponent<Rigidbody>();
        config = wallRunConfig;
    }

    public void OnUpdate() { }

    public void OnFixedUpdate() {
        if (wall == null) return;
        if (moveSystem.IsGrounded()) {
            wall = null;
            return;
        }

        // A rise is left to gravity, so a jump peaks as usual; a fall is then stopped on the wall,
        // and sideways speed is left as it is.
        if (rigidbody.velocity.y > 0) return;
        if (rigidbody.velocity.y < 0)
            rigidbody.AddForce(Vector3.up * -rigidbody.velocity.y * config.gravityCounter, ForceMode.VelocityChange);
        rigidbody.AddForce(-Physics.gravity * config.gravityCounter, ForceMode.Acceleration);
    }

    public void OnCollision(Collision other) {
        if (!moveSystem.IsGrounded() && other.collider.CompareTag("Environment"))
            wall = other.collider;
    }

    public void OnCollisionLeave(Collision other) {
        if (other.collider == wall)
            wall = null;
    }
}
