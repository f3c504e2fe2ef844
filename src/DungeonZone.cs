/*
 * Groups the grid nodes of one region of the dungeon and answers questions about them. It finds a
 * node by its grid indices, picks a featureless floor spot to spawn at, and finds the middle of
 * the region's bounding box in world space.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class DungeonZone {


	public enum ZoneType {
		Room,
		Passage,
		TeamSpawn,
	}

	public int zoneId;

	public bool zoneActive;

	public ZoneType zoneType;

	public bool hasObjective;

	public DungeonNode[] nodes = new DungeonNode[0];

	public bool[] connectedTeamZones = new bool[0];

	public List<int> connectedZoneIds = new List<int>();

	/// <summary>
	/// Linear scan that returns the first node whose indices both match, or null when none does.
	/// </summary>
	public DungeonNode GetNode ( int _indexX, int _indexY ) {

		for (int i = 0; i < nodes.Length; i ++) {
			if (nodes[i].indexX == _indexX && nodes[i].indexY == _indexY) {
				return nodes[i];
			}
		}

		return null;
	}


	/// <summary>
	/// Only Floor nodes with no feature qualify. The exclusive upper bound of Random.Range keeps
	/// the index inside the list.
	/// </summary>
	public Vector3 GetRandomSpawnPosition () {

		List<DungeonNode> nodesList = new List<DungeonNode>();

		for (int i = 0; i < nodes.Length; i ++) {
			if (nodes[i].nodeType == DungeonNode.NodeType.Floor && nodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
				nodesList.Add(nodes[i]);
			}
		}

		return nodesList[Random.Range(0, nodesList.Count)].WorldPosition;
	}


	/// <summary>
	/// Needs at least one node, since it reads nodes[0]. Nodes spanning x 2 to 5 and y 1 to 3 give
	/// a centre of (3.5, 2). The same 24-unit formula as DungeonNode.WorldPosition maps this to
	/// (-156, -48).
	/// </summary>
	public Vector3 GetZoneCenterPosition () {

		int minX = nodes[0].indexX;
		int maxX = nodes[0].indexX;
		int minY = nodes[0].indexY;
		int maxY = nodes[0].indexY;

		for (int i = 1; i < nodes.Length; i ++) {

			minX = (nodes[i].indexX < minX) ? nodes[i].indexX : minX;
			maxX = (nodes[i].indexX > maxX) ? nodes[i].indexX : maxX;
			minY = (nodes[i].indexY < minY) ? nodes[i].indexY : minY;
			maxY = (nodes[i].indexY > maxY) ? nodes[i].indexY : maxY;

		}

		float x = minX + ((maxX - minX) * 0.5f);
		float y = minY + ((maxY - minY) * 0.5f);
		Vector2 centerPos = new Vector2(x, y);

		float xPos = (centerPos.x * 24f) + 12f - 252f;
		float yPos = (centerPos.y * 24f) + 12f - 108f;

		return new Vector3(xPos, yPos, 0.0f);
	}

}
