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
    /// The part of the move that is free of colliders tagged "Block". There is no collision query
    /// yet, so the whole move is returned.
    /// </summary>
    private Vector3 LimitMoveByBlockColliders(Vector3 deltaMovement)
    {
        return deltaMovement;
    }
}
