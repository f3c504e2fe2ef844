// Stand-in for GraphNode and GridNode of the A* Pathfinding Project (outside add-on, not rebuilt): see README.md.
namespace Pathfinding
{
    /// <summary>A node of a graph. Penalty is extra cost added when a path enters this node.</summary>
    public abstract class GraphNode
    {
        public bool Walkable { get; set; }
        public uint Penalty { get; set; }
        public int NodeIndex { get; protected set; }
    }

    /// <summary>A grid cell; NodeIndex is z * width + x.</summary>
    public sealed class GridNode : GraphNode
    {
        internal readonly int x;
        internal readonly int z;

        internal GridNode(int x, int z, int width)
        {
            this.x = x;
            this.z = z;
            NodeIndex = z * width + x;
            Walkable = true;
        }
    }
}
