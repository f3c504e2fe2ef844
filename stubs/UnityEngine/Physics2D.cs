// Stand-in for UnityEngine.Physics2D and RaycastHit2D (engine, not rebuilt): see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
    // Queries over Physics2DWorld: enabled colliders (triggers too) on the mask's layers; a collider holding the origin is hit at distance 0.
    public static class Physics2D
    {
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            List<RaycastHit2D> hits = Physics2DWorld.Cast(origin, direction, 0f, distance, layerMask);
            return hits.Count > 0 ? hits[0] : new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return Physics2DWorld.Cast(origin, direction, 0f, distance, layerMask).ToArray();
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return Physics2DWorld.Cast(origin, direction, radius, distance, layerMask).ToArray();
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            if (ReferenceEquals(collider1, null) || ReferenceEquals(collider2, null))
            {
                return;
            }
            Ignore(collider1, collider2, ignore);
            Ignore(collider2, collider1, ignore);
        }

        static void Ignore(Collider2D collider, Collider2D other, bool ignore)
        {
            if (ignore)
            {
                if (collider.ignored == null)
                {
                    collider.ignored = new HashSet<Collider2D>(ReferenceEqualityComparer.Instance);
                }
                collider.ignored.Add(other);
            }
            else if (collider.ignored != null)
            {
                collider.ignored.Remove(other);
            }
        }

        internal static bool IsIgnored(Collider2D collider1, Collider2D collider2)
        {
            return collider1.ignored != null && collider1.ignored.Contains(collider2);
        }
    }

    /// <summary>
    /// Unlike Unity's RaycastHit2D, this stub has no normal, fraction, centroid or rigidbody; only
    /// collider, point and distance are set.
    /// </summary>
    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }

        public Transform transform { get { return collider != null ? collider.transform : null; } }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
