// Stand-in for UnityEngine.Physics2D and RaycastHit2D (engine, not rebuilt): see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
    // Data level only so far: the casts find no colliders.
    public static class Physics2D
    {
        private static readonly HashSet<KeyValuePair<Collider2D, Collider2D>> ignoredPairs = new HashSet<KeyValuePair<Collider2D, Collider2D>>();

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D();
        }

        public static RaycastHit2D[] RaycastAll(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D[0];
        }

        public static RaycastHit2D[] CircleCastAll(Vector2 origin, float radius, Vector2 direction, float distance, int layerMask)
        {
            return new RaycastHit2D[0];
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2)
        {
            IgnoreCollision(collider1, collider2, true);
        }

        public static void IgnoreCollision(Collider2D collider1, Collider2D collider2, bool ignore)
        {
            KeyValuePair<Collider2D, Collider2D> pair = new KeyValuePair<Collider2D, Collider2D>(collider1, collider2);
            KeyValuePair<Collider2D, Collider2D> reversed = new KeyValuePair<Collider2D, Collider2D>(collider2, collider1);
            if (ignore)
            {
                ignoredPairs.Add(pair);
                ignoredPairs.Add(reversed);
            }
            else
            {
                ignoredPairs.Remove(pair);
                ignoredPairs.Remove(reversed);
            }
        }

        internal static bool IsIgnored(Collider2D collider1, Collider2D collider2)
        {
            return ignoredPairs.Contains(new KeyValuePair<Collider2D, Collider2D>(collider1, collider2));
        }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider { get; set; }
        public Vector2 point { get; set; }
        public float distance { get; set; }

        public static implicit operator bool(RaycastHit2D hit)
        {
            return hit.collider != null;
        }
    }
}
