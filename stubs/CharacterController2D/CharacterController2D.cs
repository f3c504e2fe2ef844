// Stand-in for the CharacterController2D movement component (outside script, not rebuilt): see README.md.
using UnityEngine;

/// <summary>
/// Moves its object by a given offset. Colliders tagged "Block" are walls the move must not
/// pass through.
/// </summary>
public class CharacterController2D : MonoBehaviour
{
    public void move(Vector3 deltaMovement)
    {
        transform.position = transform.position + LimitMoveByBlockColliders(deltaMovement);
    }

    /// <summary>
    /// The part of the move that keeps this object's colliders (a point without any) out of
    /// non-trigger colliders tagged "Block"; blocked moves slide along the wall.
    /// </summary>
    private Vector3 LimitMoveByBlockColliders(Vector3 deltaMovement)
    {
        Vector2 free = Physics2DWorld.ControllerMove(gameObject, deltaMovement);
        return new Vector3(free.x, free.y, deltaMovement.z);
    }
}
