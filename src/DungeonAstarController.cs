/*
 * Builds and edits an A* grid graph so that its walkability matches a dungeon layout.
 * GenerateNewGraph resizes the active grid so each dungeon cell covers a 9×9 block of nodes. It
 * scans the grid in a coroutine over several frames, then sets every node's walkability through
 * ApplyWalkableNode and stores the dungeon data. SetDoorWalkable, SetDungeonNodeWalkable and
 * SetAreaWalkable later re-run that same test on parts of the grid with doors counted as open, and
 * they read the stored data, so a generation must have finished first. IsPointWalkable answers
 * queries against the nearest graph node.
 */
using UnityEngine;
using System;
using System.Collections;
using Pathfinding;

public class DungeonAstarController : MonoBehaviour {
    /// <summary>
    /// Set in Awake to the last instance that woke, giving other scripts static access.
    /// </summary>
    public static DungeonAstarController instance;
    private bool debugPress;
    private bool dungeonDataSetup;
    private DungeonData currentDungeonData;
    public Vector3 debugPos;
    /// <summary>
    /// Grid nodes per dungeon cell along each axis; with NodeSize 24 each node is 24 / 9 ≈ 2.67
    /// units wide, so one cell still spans 24 units.
    /// </summary>
    private const int NodeMultiply = 9;
    private const float NodeSize = 24.0f;
    /// <summary>
    /// Rows or columns trimmed from a cell's edge where it meets a non-floor neighbour: x north, y
    /// east, z south, w west. With 1, only the outermost ring of the 9×9 block is affected.
    /// </summary>
    private Vector4 nodeWallPadding = new Vector4(1, 1, 1, 1);
    
    private void Awake() {
        instance = this;
    }

    // Update is called once per frame
    void Update () {
        // Clearing the flag before regenerating makes one press rebuild the graph once, from the
        // last data that finished generating.
        if (debugPress && currentDungeonData != null) {
            debugPress = false;
            GenerateNewGraph(currentDungeonData);
        }
    }

    /// <summary>
    /// Returns at once; the graph is ready only when generationComplete runs, so callers that need
    /// it should pass a callback.
    /// </summary>
    public void GenerateNewGraph(DungeonData data, Action generationComplete = null) {
        StartCoroutine(GenerateNewGraphProcess(data, generationComplete));
	}

    IEnumerator GenerateNewGraphProcess(DungeonData data, Action generationComplete = null) {
        var gg = AstarPath.active.astarData.gridGraph;
        // The dimensions are set before Scan so the scan builds the node array at the new size.
        gg.width = DungeonCreator.DUNGEON_SIZE_X * NodeMultiply;
        gg.depth = DungeonCreator.DUNGEON_SIZE_Y * NodeMultiply;
        gg.nodeSize = NodeSize / NodeMultiply;
        gg.UpdateSizeFromWidthDepth();

        AstarPath.active.Scan();
        // Polled each fixed update; the walkability pass below needs the scanned node array.
        while (AstarPath.active.isScanning) { yield return new WaitForFixedUpdate(); }

        gg = AstarPath.active.astarData.gridGraph;
		
        for(int x = 0; x < gg.Width; x++) {
            for (int y = 0; y < gg.Depth; y++) {
                // Nodes are stored row by row, so node (x, y) sits at y * width + x.
                GridNode node = gg.nodes[(y * gg.width) + x];
				node.Walkable = ApplyWalkableNode(x, y, data.dungeonNodes);
			}
        }

        // Stored only after every node is set; the partial-edit methods and IsPointWalkable read
        // these.
        currentDungeonData = data;
        dungeonDataSetup = true;

        // The callback runs after currentDungeonData and dungeonDataSetup are assigned.
        if(generationComplete != null) {
            generationComplete();
        }
    }

    /// <summary>
    /// Decides whether grid node (nodeX, nodeY) is walkable from the dungeon cell containing it and
    /// from where the node sits inside that cell. allowDoors lets door cells, and edges facing a
    /// door, count as open.
    /// </summary>
    private bool ApplyWalkableNode(int nodeX, int nodeY, DungeonNode[,] dungeonNodes, bool allowDoors = false) {
        // Node corresponding to dungeon node
        int dNodeX = Mathf.CeilToInt((nodeX + 1) / (float)NodeMultiply) - 1;
        int dNodeY = Mathf.CeilToInt((nodeY + 1) / (float)NodeMultiply) - 1;
        // The row index is mirrored because grid rows run opposite to the dungeon array's second
        // index: grid row 0 maps to dungeon row 8.
        dNodeY = (9 - 1) - dNodeY;

        // Index of the cell's centre node, dNode * 9 + 4; for cell 0 that is node 4.
        int curNodeX = ((dNodeX + 1) * NodeMultiply) - Mathf.FloorToInt(NodeMultiply / 2.0f) - 1;
        int curNodeY = ((dNodeY + 1) * NodeMultiply) - Mathf.FloorToInt(NodeMultiply / 2.0f) - 1;
        int nodeXDist = nodeX - curNodeX;
        // Offsets from the centre run from -4 to 4. The y offset uses the mirrored row, so grid
        // row 0 in cell row 8 gives 80 - 0 - 76 = 4, a top-edge node with a positive offset.
        int nodeYDist = ((81 - 1) - nodeY) - curNodeY;
        Direction nodeDir = DirectionHelper.PointToDirection(nodeXDist, nodeYDist);

        // The cell must be plain floor, a team flag, floor spikes, or (with allowDoors) a door;
        // anything else closes the whole 9×9 block.
        bool nodeChecking = ((dungeonNodes[dNodeX, dNodeY].nodeType == DungeonNode.NodeType.Floor) && (dungeonNodes[dNodeX, dNodeY].nodeFeatureType == DungeonNode.NodeFeatureType.Null))
            || (allowDoors && dungeonNodes[dNodeX, dNodeY].nodeType == DungeonNode.NodeType.Door)
            || dungeonNodes[dNodeX, dNodeY].nodeFeatureType == DungeonNode.NodeFeatureType.TeamFlag1 
                || dungeonNodes[dNodeX, dNodeY].nodeFeatureType == DungeonNode.NodeFeatureType.TeamFlag2
                || dungeonNodes[dNodeX, dNodeY].nodeFeatureType == DungeonNode.NodeFeatureType.TeamFlag3 
                || dungeonNodes[dNodeX, dNodeY].nodeFeatureType == DungeonNode.NodeFeatureType.TeamFlag4
            || dungeonNodes[dNodeX, dNodeY].nodeFeatureType == DungeonNode.NodeFeatureType.FloorSpikes;

        if (!nodeChecking) { return false; }

        DungeonNode[,] neighbourNodes = DungeonCreator.GetNeighbourNodes(dNodeX, dNodeY, dungeonNodes);
        // Nodes whose direction has a north or south part test the vertical edges; diagonal nodes
        // also enter the east-west block below. A direction in neither list skips the edge checks
        // and stays walkable.
        if (nodeDir == Direction.North || nodeDir == Direction.NorthEast || nodeDir == Direction.NorthWest || nodeDir == Direction.South || nodeDir == Direction.SouthWest || nodeDir == Direction.SouthEast) {
            if (!DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Floor)) {
                bool extraChecks = false;
                // A northern door, when doors are allowed, leaves the top row open for
                // north-facing nodes so a path can join the door cell.
                if (allowDoors && DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Door)) {
                    if(nodeDir == Direction.North || nodeDir == Direction.NorthEast || nodeDir == Direction.NorthWest) {
                        extraChecks = true;
                    }
                }
                if (!extraChecks) {
                    // With padding 1 the limit is 4 - 1 = 3, so only the top row (offset 4) closes
                    // when the north neighbour is not floor.
                    if (nodeYDist > Mathf.FloorToInt(NodeMultiply / 2.0f) - nodeWallPadding.x) { return false; }
                }
            }

            if (!DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Floor)) {
                bool extraChecks = false;
                if (allowDoors && DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Door)) {
                    if(nodeDir == Direction.South || nodeDir == Direction.SouthWest || nodeDir == Direction.SouthEast) {
                        extraChecks = true;
                    }
                }
                if (!extraChecks) {
                    // CeilToInt(-4.5) is -4, so the limit is -3 and only the bottom row (offset
                    // -4) closes.
                    if(nodeYDist < Mathf.CeilToInt(-NodeMultiply / 2.0f) + nodeWallPadding.z) { return false; }
                }
            }
		}
        if(nodeDir == Direction.East || nodeDir == Direction.NorthEast || nodeDir == Direction.SouthEast || nodeDir == Direction.West || nodeDir == Direction.SouthWest || nodeDir == Direction.NorthWest) {
			if (!DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Floor)) {
				bool extraChecks = false;
				if(allowDoors && DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Door)) {
					if(nodeDir == Direction.East || nodeDir == Direction.NorthEast || nodeDir == Direction.SouthEast) {
						extraChecks = true;
					}
				}
				if(!extraChecks) {
					// Same rule on x: offset 4, the rightmost column, closes when the east
					// neighbour is not floor and no allowed door lies there.
					if(nodeXDist > Mathf.FloorToInt(NodeMultiply / 2.0f) - nodeWallPadding.y) { return false; }
				}
			}
			if (!DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Floor)) {
				bool extraChecks = false;
				if(allowDoors && DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Door)) {
					if(nodeDir == Direction.West || nodeDir == Direction.SouthWest || nodeDir == Direction.NorthWest) {
						extraChecks = true;
					}
				}
				if(!extraChecks) {
					// Offset -4, the leftmost column, closes the same way on the west side.
					if(nodeXDist < Mathf.CeilToInt(-NodeMultiply / 2.0f) + nodeWallPadding.w) { return false; }
				}
			}
		}

		return true;
	}

    /// <summary>
    /// Opens a door cell and the two floor cells on its axis: north–south if both those neighbours
    /// are floor, otherwise east–west is tried. Each cell is re-tested with doors allowed, so the
    /// edges facing the door open while the other walls stay.
    /// </summary>
    public void SetDoorWalkable(int dNodeX, int dNodeY) {
        DungeonNode[,] neighbourNodes = DungeonCreator.GetNeighbourNodes(dNodeX, dNodeY, currentDungeonData.dungeonNodes);
        Direction[] doorDirections = new Direction[2];
        if (DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Floor) 
            && DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Floor)) {
            doorDirections[0] = Direction.North;
            doorDirections[1] = Direction.South;
        } else if (DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Floor) 
            && DungeonCreator.IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Floor)) {
            doorDirections[0] = Direction.East;
            doorDirections[1] = Direction.West;
        }

        SetDungeonNodeWalkable(dNodeX, dNodeY);
        for (int i = 0; i < doorDirections.Length; i++) {
            Vector2 dirPoint = DirectionHelper.DirectionToPoint(doorDirections[i]);
            // neighbourNodes is offset by one, so direction (dx, dy) is read at [dx + 1, dy + 1];
            // a null entry skips that neighbour.
            if (neighbourNodes[(int)dirPoint.x + 1, (int)dirPoint.y + 1] != null) {
                SetDungeonNodeWalkable(dNodeX + (int)dirPoint.x, dNodeY + (int)dirPoint.y);
            }
        }
    }

    /// <summary>
    /// Re-tests the 9×9 block of one dungeon cell with doors allowed, using currentDungeonData.
    /// </summary>
    public void SetDungeonNodeWalkable(int dNodeX, int dNodeY) {
        GridGraph gg = AstarPath.active.astarData.gridGraph;
        int startNodeX = dNodeX * NodeMultiply;
        // Mirrors rows like ApplyWalkableNode: with depth 81, cell row 0 covers grid rows 72 to
        // 80.
        int startNodeY = (gg.Depth - ((dNodeY + 1) * NodeMultiply));
        for (int x = startNodeX; x < startNodeX + NodeMultiply; x++) {
            for (int y = startNodeY; y < startNodeY + NodeMultiply; y++) {
                var node = gg.nodes[(y * gg.width) + x];
                node.Walkable = ApplyWalkableNode(x, y, currentDungeonData.dungeonNodes, true);
            }
        }
    }

    /// <summary>
    /// Sets a square of (2 × radius + 1) nodes per side around the node nearest _worldPos. Making
    /// it walkable re-applies the dungeon rules rather than forcing true, so walls inside stay
    /// closed; making it unwalkable closes every node in it.
    /// </summary>
    public void SetAreaWalkable(bool _walkable, Vector3 _worldPos, int ggNodeRadius) {
        if (AstarPath.active == null) {
            return;
        }

        GridGraph gg = AstarPath.active.astarData.gridGraph;
        NNInfo nnInfo = AstarPath.active.GetNearest(_worldPos);

        int graphX = 0;
        int graphY = 0;

        // Linear search for the nearest node's grid coordinates; setting x and y to their limits
        // ends both loops. If nothing matches, the square is centred on (0, 0).
        for (int x = 0; x < gg.Width; x++) {
            for (int y = 0; y < gg.Depth; y++) {
                if (gg.nodes[(y * gg.width) + x] == nnInfo.node) {
                    graphX = x;
                    graphY = y;
                    x = gg.Width;
                    y = gg.Depth;
                }
            }
        }

        // Clamping keeps the square inside the grid: radius 3 at x 1 gives columns 0 to 4.
        int startNodeX = Mathf.Clamp(graphX - ggNodeRadius, 0, gg.width - 1);
        int endNodeX = Mathf.Clamp(graphX + ggNodeRadius, 0, gg.width - 1);

        int startNodeY = Mathf.Clamp(graphY - ggNodeRadius, 0, gg.depth - 1);
        int endNodeY = Mathf.Clamp(graphY + ggNodeRadius, 0, gg.depth - 1);

        for (int x = startNodeX; x <= endNodeX; x++) {
            for (int y = startNodeY; y <= endNodeY; y++) {
                var node = gg.nodes[(y * gg.width) + x];
                if (_walkable) {
                    node.Walkable = ApplyWalkableNode(x, y, currentDungeonData.dungeonNodes, true);
                } else {
                    node.Walkable = false;
                }
            }
        }
    }

    public bool IsPointWalkable(Vector3 worldPos) {
        // Only logs; the lookup still runs against whatever graph is active.
        if(!dungeonDataSetup) {
            Debug.LogError("IsPointWalkable cannot run because no dungeon data has been set up.");
        }
        // Returns false when no nearest node is found.
        GraphNode node = AstarPath.active.GetNearest(worldPos).node;
        if (node != null) {
            return node.Walkable;
        } else {
            return false;
        }
    }
}
