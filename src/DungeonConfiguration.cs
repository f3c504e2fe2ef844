/*
 * Two serializable classes hold arrays of prefabs for dungeon tiles and torches, so Unity can show
 * and edit them as nested fields.
 */
using UnityEngine;

[System.Serializable]
public class DungeonTileSet
{
	public GameObject[] FloorTileObjs;
	public GameObject[] FloorOverhangObjs;
	public GameObject[] DoorObjs;
	public GameObject[] DoorFloorObj;
	public GameObject[] DoorOverhangObjs;
	public GameObject[] DoorWallObj;
	public GameObject[] WallTopObjs;
	public GameObject[] WallHorizontalObjs;
}

[System.Serializable]
public class TorchObject
{
	public GameObject[] torchFacingObjs;
}
