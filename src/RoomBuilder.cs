/*
 * Places a fixed set of prefabs at marker transforms, parents them under this object, and removes
 * them again on request.
 */
using UnityEngine;

public class RoomBuilder : MonoBehaviour {

	public static RoomBuilder instance;

	[System.Serializable]
	public class RoomObject {
		public GameObject prefab;
		public Transform gizmoTrans;
	}

	public RoomObject[] roomObjects;

	GameObject[] curObjects;

	void Awake() {
		instance = this;
	}

	public void Build () {

		curObjects = new GameObject[roomObjects.Length];

		for (int i = 0; i < roomObjects.Length; i ++) {
			RoomObject curRoomObject = roomObjects[i];
			GameObject newObj = Instantiate(curRoomObject.prefab, curRoomObject.gizmoTrans.position, Quaternion.identity);

			GameCharacter gameChar = newObj.GetComponent<GameCharacter>();
			if (gameChar != null) {
				// Any spawned object that has a GameCharacter is given team 100.
				gameChar.TeamId = 100;
			}

			curObjects[i] = newObj;
			newObj.transform.SetParent(transform);
			// The marker is hidden, but its position stays readable, so a later Build still places
			// objects there.
			curRoomObject.gizmoTrans.gameObject.SetActive(false);
		}
		
	}


	public void DestroyAll () {

		for (int i = 0; i < curObjects.Length; i ++) {
			Destroy(curObjects[i]);
		}

		// Resetting to an empty array makes a second DestroyAll call do nothing.
		curObjects = new GameObject[0];
		
	}


}
