/*
 * Contract for objects that respond to a physics collision.
 */
using UnityEngine;

public interface ICollisionHandler
{
    void HandleCollisions(Collision col);
}
