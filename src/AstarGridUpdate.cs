/*
 * Blocks this object's footprint on the dungeon pathfinding grid and keeps the blocked area
 * following it. The area is first blocked once the controller instance exists, then moved when the
 * object is more than 2 units from it, at most once per timer period; disabling frees the last
 * blocked area.
 */
using UnityEngine;

// Marks the area under this object as not walkable on the pathfinding grid, following it when it moves
public class AstarGridUpdate : MonoBehaviour {

	private float gridUpdateTimer;
	private Vector3 prevPosition;
	private DungeonAstarController astar;

	public Vector3 gridOffset = new Vector3(-4, 0, 0);
	public int nodeRadius = 1;

	private float gridUpdateRate = 2f;


	void OnDisable() {
		DungeonAstarController.instance.SetAreaWalkable(true, prevPosition, nodeRadius);
	}

	void Start() {
		prevPosition = this.transform.position + gridOffset;
		// Twice the rate, so the first move of the area waits 4 seconds of being away rather than
		// 2.
		gridUpdateTimer = gridUpdateRate * 2;
	}

	void Update() {
		if (astar == null) {
			if (DungeonAstarController.instance != null) {
				astar = DungeonAstarController.instance;
				DungeonAstarController.instance.SetAreaWalkable(false, prevPosition, nodeRadius);
			}
		} else if (Vector3.Distance(prevPosition, this.transform.position + gridOffset) > 2) {
			gridUpdateTimer -= Time.deltaTime;
			if (gridUpdateTimer <= 0) {
				gridUpdateTimer = gridUpdateRate;
				// Freeing before blocking keeps nodes shared by the old and new areas blocked.
				DungeonAstarController.instance.SetAreaWalkable(true, prevPosition, nodeRadius);
				prevPosition = this.transform.position + gridOffset;
				DungeonAstarController.instance.SetAreaWalkable(false, prevPosition, nodeRadius);
			}
		}
	}
}
