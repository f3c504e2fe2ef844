// Stand-in for Path, ABPath, RandomPath and OnPathDelegate of the A* Pathfinding Project (outside add-on, not rebuilt): see README.md.
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    public delegate void OnPathDelegate(Path p);

    /// <summary>
    /// A path request and, once a Seeker has answered it, its result: the nodes walked (path)
    /// and their world positions (vectorPath), or error if no path was found.
    /// </summary>
    public abstract class Path
    {
        public bool error;
        public List<Vector3> vectorPath = new List<Vector3>();
        public List<GraphNode> path = new List<GraphNode>();

        internal void Calculate(AstarPath astar)
        {
            vectorPath.Clear();
            path.Clear();
            GridGraph graph = astar == null ? null : astar.astarData.gridGraph;
            List<GridNode> nodes = graph == null || graph.nodes == null ? null : Search(graph);
            error = nodes == null;
            if (error)
            {
                return;
            }
            for (int i = 0; i < nodes.Count; i++)
            {
                path.Add(nodes[i]);
                vectorPath.Add(graph.NodePosition(nodes[i]));
            }
        }

        /// <summary>The nodes of the path, or null if there is none.</summary>
        internal abstract List<GridNode> Search(GridGraph graph);
    }

    /// <summary>
    /// From one point to another. Both ends are moved to the nearest walkable node; the path
    /// fails if the end cannot be reached from the start.
    /// </summary>
    internal sealed class ABPath : Path
    {
        private readonly Vector3 startPoint;
        private readonly Vector3 endPoint;

        internal ABPath(Vector3 start, Vector3 end)
        {
            startPoint = start;
            endPoint = end;
        }

        internal override List<GridNode> Search(GridGraph graph)
        {
            GridNode start = graph.NearestWalkableNode(startPoint);
            GridNode end = graph.NearestWalkableNode(endPoint);
            if (start == null || end == null)
            {
                return null;
            }
            return graph.FindPath(start, end);
        }
    }

    /// <summary>
    /// From a point (moved to the nearest walkable node) to a random node whose path cost is
    /// about searchLength (1000 per world unit plus node penalties).
    /// </summary>
    public class RandomPath : Path
    {
        public Vector3 aim;
        public int aimStrength;
        private Vector3 startPoint;
        private int searchLength;

        public static RandomPath Construct(Vector3 start, int length)
        {
            RandomPath p = new RandomPath();
            p.startPoint = start;
            p.searchLength = length;
            return p;
        }

        internal override List<GridNode> Search(GridGraph graph)
        {
            GridNode start = graph.NearestWalkableNode(startPoint);
            if (start == null)
            {
                return null;
            }
            return graph.FindRandomPath(start, searchLength);
        }
    }
}
