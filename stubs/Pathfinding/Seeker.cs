// Stand-in for Seeker of the A* Pathfinding Project (outside add-on, not rebuilt): see README.md.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// Requests paths for its object. A request is answered on a later frame, from this
    /// component's Update, on the graph as it is then: first the request's own callback, then
    /// pathCallback. A new request replaces one not yet answered, which is then dropped.
    /// </summary>
    public class Seeker : MonoBehaviour
    {
        public OnPathDelegate pathCallback;

        private Path pendingPath;
        private OnPathDelegate pendingCallback;
        private int requestFrame;

        public Path StartPath(Vector3 start, Vector3 end, OnPathDelegate callback = null)
        {
            return StartPath(new ABPath(start, end), callback);
        }

        public Path StartPath(Path p, OnPathDelegate callback = null)
        {
            pendingPath = p;
            pendingCallback = callback;
            requestFrame = Time.frameCount;
            return p;
        }

        void Update()
        {
            if (pendingPath == null || Time.frameCount <= requestFrame)
            {
                return;
            }
            Path p = pendingPath;
            OnPathDelegate callback = pendingCallback;
            pendingPath = null;
            pendingCallback = null;
            p.Calculate(AstarPath.active);
            if (callback != null)
            {
                callback(p);
            }
            if (pathCallback != null)
            {
                pathCallback(p);
            }
        }
    }
}
