// Stand-in for AstarPath and AstarData of the A* Pathfinding Project (outside add-on, not rebuilt): see README.md.
using UnityEngine;

namespace Pathfinding
{
    /// <summary>
    /// The scene's pathfinding system: holds the grid graph and answers nearest-node queries.
    /// The most recently awoken one is <see cref="active"/>.
    /// </summary>
    public class AstarPath : MonoBehaviour
    {
        public static AstarPath active;

        public AstarData astarData = new AstarData();

        /// <summary>True only while Scan runs; Scan finishes before it returns.</summary>
        public bool isScanning { get; private set; }

        void Awake()
        {
            active = this;
        }

        /// <summary>Rebuilds the grid's nodes from its current size settings.</summary>
        public void Scan()
        {
            isScanning = true;
            astarData.gridGraph.Scan();
            isScanning = false;
        }

        /// <summary>The grid node under a world point (the closest edge node if outside the grid).</summary>
        public NNInfo GetNearest(Vector3 position)
        {
            return new NNInfo(astarData.gridGraph.NodeAt(position));
        }
    }

    public class AstarData
    {
        public GridGraph gridGraph = new GridGraph();
    }

    public struct NNInfo
    {
        public GraphNode node;

        public NNInfo(GraphNode node)
        {
            this.node = node;
        }
    }
}
