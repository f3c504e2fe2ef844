// Stand-in for GridGraph of the A* Pathfinding Project (outside add-on, not rebuilt): see README.md.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// A width by depth grid of square nodes lying in the world's x/y plane, centred on center.
    /// Grid x runs toward world +x and grid z toward world -y, so row 0 is the top row:
    /// node (x, z) is at center + ((x + 0.5 - Width / 2) * nodeSize, -(z + 0.5 - Depth / 2) * nodeSize, 0).
    /// Path costs count 1000 per world unit plus the Penalty of every node entered; moves go to
    /// the 8 neighbours, diagonally only when both side neighbours are walkable.
    /// </summary>
    public class GridGraph
    {
        private const float CostPerWorldUnit = 1000f;
        private static readonly int[] stepX = { 1, -1, 0, 0, 1, 1, -1, -1 };
        private static readonly int[] stepZ = { 0, 0, 1, -1, 1, -1, 1, -1 };

        public int width = 10;
        public int depth = 10;
        public float nodeSize = 1f;
        public Vector3 center;
        public GridNode[] nodes;

        private float sizeX = 10f;
        private float sizeZ = 10f;

        /// <summary>Node columns of the last scan.</summary>
        public int Width { get; private set; }

        /// <summary>Node rows of the last scan.</summary>
        public int Depth { get; private set; }

        /// <summary>Sets the world size of the grid from width, depth and nodeSize; the next Scan uses it.</summary>
        public void UpdateSizeFromWidthDepth()
        {
            sizeX = width * nodeSize;
            sizeZ = depth * nodeSize;
        }

        internal void Scan()
        {
            width = Math.Max(1, (int)Math.Round(sizeX / nodeSize));
            depth = Math.Max(1, (int)Math.Round(sizeZ / nodeSize));
            Width = width;
            Depth = depth;
            nodes = new GridNode[width * depth];
            for (int z = 0; z < depth; z++)
            {
                for (int x = 0; x < width; x++)
                {
                    nodes[z * width + x] = new GridNode(x, z, width);
                }
            }
        }

        internal Vector3 NodePosition(GridNode node)
        {
            return new Vector3(
                center.x + (node.x + 0.5f - Width / 2f) * nodeSize,
                center.y - (node.z + 0.5f - Depth / 2f) * nodeSize,
                center.z);
        }

        /// <summary>The node under a world point, clamped to the grid; null before the first scan.</summary>
        internal GridNode NodeAt(Vector3 position)
        {
            if (nodes == null)
            {
                return null;
            }
            int x = Math.Clamp((int)Math.Floor(GridX(position)), 0, Width - 1);
            int z = Math.Clamp((int)Math.Floor(GridZ(position)), 0, Depth - 1);
            return nodes[z * Width + x];
        }

        /// <summary>The walkable node closest to a world point, or null if none is walkable.</summary>
        internal GridNode NearestWalkableNode(Vector3 position)
        {
            GridNode under = NodeAt(position);
            if (under == null || under.Walkable)
            {
                return under;
            }
            float gx = GridX(position);
            float gz = GridZ(position);
            GridNode best = null;
            float bestDistance = float.MaxValue;
            for (int i = 0; i < nodes.Length; i++)
            {
                GridNode node = nodes[i];
                if (!node.Walkable)
                {
                    continue;
                }
                float ddx = node.x + 0.5f - gx;
                float ddz = node.z + 0.5f - gz;
                float distance = ddx * ddx + ddz * ddz;
                if (distance < bestDistance)
                {
                    bestDistance = distance;
                    best = node;
                }
            }
            return best;
        }

        /// <summary>The cheapest node sequence from start to end (A*), or null if end cannot be reached.</summary>
        internal List<GridNode> FindPath(GridNode start, GridNode end)
        {
            long[] cost;
            int[] parent;
            bool[] closed;
            PriorityQueue<int, long> open = StartSearch(start, Heuristic(start, end), out cost, out parent, out closed);
            while (open.Count > 0)
            {
                int index = open.Dequeue();
                if (closed[index])
                {
                    continue;
                }
                closed[index] = true;
                if (index == end.NodeIndex)
                {
                    return Trace(parent, index);
                }
                Relax(index, cost, parent, closed, open, end);
            }
            return null;
        }

        /// <summary>
        /// A path from start to a random node whose path cost first reaches length (within one
        /// diagonal step above it). If no node is that far, the path goes to the costliest
        /// reachable node.
        /// </summary>
        internal List<GridNode> FindRandomPath(GridNode start, int length)
        {
            long[] cost;
            int[] parent;
            bool[] closed;
            PriorityQueue<int, long> open = StartSearch(start, 0, out cost, out parent, out closed);
            long bandEnd = length + DiagonalCost();
            List<int> candidates = new List<int>();
            int farthest = start.NodeIndex;
            while (open.Count > 0)
            {
                int index = open.Dequeue();
                if (closed[index])
                {
                    continue;
                }
                if (cost[index] > bandEnd)
                {
                    break;
                }
                closed[index] = true;
                if (cost[index] >= length)
                {
                    candidates.Add(index);
                    continue;
                }
                if (cost[index] > cost[farthest])
                {
                    farthest = index;
                }
                Relax(index, cost, parent, closed, open, null);
            }
            int target = candidates.Count > 0 ? candidates[UnityEngine.Random.Range(0, candidates.Count)] : farthest;
            return Trace(parent, target);
        }

        private PriorityQueue<int, long> StartSearch(GridNode start, long priority, out long[] cost, out int[] parent, out bool[] closed)
        {
            cost = NewCostTable();
            parent = new int[nodes.Length];
            closed = new bool[nodes.Length];
            PriorityQueue<int, long> open = new PriorityQueue<int, long>();
            cost[start.NodeIndex] = 0;
            parent[start.NodeIndex] = -1;
            open.Enqueue(start.NodeIndex, priority);
            return open;
        }

        /// <summary>Queues each open neighbour of index that it reaches more cheaply, by cost plus the heuristic to end (none if end is null).</summary>
        private void Relax(int index, long[] cost, int[] parent, bool[] closed, PriorityQueue<int, long> open, GridNode end)
        {
            GridNode[] neighbours = new GridNode[8];
            long[] stepCosts = new long[8];
            int count = Neighbours(nodes[index], neighbours, stepCosts);
            for (int i = 0; i < count; i++)
            {
                int next = neighbours[i].NodeIndex;
                long nextCost = cost[index] + stepCosts[i];
                if (!closed[next] && nextCost < cost[next])
                {
                    cost[next] = nextCost;
                    parent[next] = index;
                    open.Enqueue(next, end != null ? nextCost + Heuristic(neighbours[i], end) : nextCost);
                }
            }
        }

        private float GridX(Vector3 position)
        {
            return (position.x - center.x) / nodeSize + Width / 2f;
        }

        private float GridZ(Vector3 position)
        {
            return -(position.y - center.y) / nodeSize + Depth / 2f;
        }

        private long[] NewCostTable()
        {
            long[] cost = new long[nodes.Length];
            Array.Fill(cost, long.MaxValue);
            return cost;
        }

        private int StraightCost()
        {
            return (int)Math.Round(nodeSize * CostPerWorldUnit);
        }

        private int DiagonalCost()
        {
            return (int)Math.Round(nodeSize * CostPerWorldUnit * Math.Sqrt(2.0));
        }

        private long Heuristic(GridNode from, GridNode to)
        {
            int ddx = Math.Abs(from.x - to.x);
            int ddz = Math.Abs(from.z - to.z);
            int diagonal = Math.Min(ddx, ddz);
            int straight = Math.Max(ddx, ddz) - diagonal;
            return (long)diagonal * DiagonalCost() + (long)straight * StraightCost();
        }

        private int Neighbours(GridNode node, GridNode[] neighbours, long[] stepCosts)
        {
            int straightCost = StraightCost();
            int diagonalCost = DiagonalCost();
            int count = 0;
            for (int dir = 0; dir < 8; dir++)
            {
                GridNode next = WalkableAt(node.x + stepX[dir], node.z + stepZ[dir]);
                if (next == null)
                {
                    continue;
                }
                bool diagonal = dir >= 4;
                if (diagonal && (WalkableAt(node.x + stepX[dir], node.z) == null || WalkableAt(node.x, node.z + stepZ[dir]) == null))
                {
                    continue;
                }
                neighbours[count] = next;
                stepCosts[count] = (diagonal ? diagonalCost : straightCost) + next.Penalty;
                count++;
            }
            return count;
        }

        private GridNode WalkableAt(int x, int z)
        {
            if (x < 0 || z < 0 || x >= Width || z >= Depth)
            {
                return null;
            }
            GridNode node = nodes[z * Width + x];
            return node.Walkable ? node : null;
        }

        private List<GridNode> Trace(int[] parent, int index)
        {
            List<GridNode> result = new List<GridNode>();
            for (int i = index; i != -1; i = parent[i])
            {
                result.Add(nodes[i]);
            }
            result.Reverse();
            return result;
        }
    }
}
