/*
 * Turns a generated DungeonData grid into a scene hierarchy. It builds one root object holding a
 * child per zone, a Doors child and an EmptyTiles child, and fills them with tile prefabs, doors,
 * quest objects, traps, torches, chests, breakables, zone lights and AI. The public Build*Dungeon
 * entry points all route into BuildDungeon, which rebuilds the hierarchy from scratch, runs each
 * builder over the grid in a fixed order, moves the root to DungeonCreator.DUNGEON_OFFSET_POS and
 * then closes or opens zones. Builders place objects through NodePointToWorld in the unshifted
 * frame and parent them under the zone they belong to, so the later root move and any zone
 * SetActive call carry them along. Neighbour tests use a 3×3 window from GetNeighbourNodes, where
 * off-grid cells are null and count as Empty.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

/// <summary>
/// Kept as a scene singleton through the static instance set in Awake. The serialized prefab arrays
/// below are indexed by fixed slots in the getters, so their element order is part of the contract
/// with the builders.
/// </summary>
public class DungeonEnvironmentBuilder : MonoBehaviour
{
    const int TrapsMin = 2;
    const int TrapsMax = 11;

    /// <summary>
    /// Ordinal values index dungeonTileSet.DoorOverhangObjs directly in GetDoorOverhangTile: Left
    /// 0, LeftCorner 1, Right 2, RightCorner 3. Reordering the members requires reordering that
    /// array.
    /// </summary>
    public enum DoorOverhangType
    {
        Left,
        LeftCorner,
        Right,
        RightCorner
    }

    /// <summary>
    /// Ordinal values index dungeonTileSet.FloorOverhangObjs in GetOverhangTile: End 0, Left 1,
    /// Right 2, Straight 3.
    /// </summary>
    public enum FloorOverhangType
    {
        End,
        Left,
        Right,
        Straight
    }

    /// <summary>
    /// These values are not cast to an index. GetHorizontalWall maps Straight to slot 0, WestCorner
    /// to 1 and EastCorner to 2, so the enum order and the array order differ.
    /// </summary>
    public enum WallHorizontalType
    {
        Straight,
        EastCorner,
        WestCorner
    }

    public GameObject emptyTileObj;
    public GameObject chestObj;
    public GameObject breakableObj;
    /// <summary>
    /// Indexed by team id in GetZoneLight; slot 3 is also used on its own when the dungeon has a
    /// single zone.
    /// </summary>
    public GameObject[] zoneLightObjs;
    public GameObject spearTrapObj;
    /// <summary>
    /// Slot order is North, East, South, West, as read by GetGargoyleTrap.
    /// </summary>
    public GameObject[] gargoyleTrapObjs;
    /// <summary>
    /// Indexed by the team enum value of each current team in BuildCTFQuest.
    /// </summary>
    public GameObject[] ctfFlagObjs;
    /// <summary>
    /// Slots 0, 1 and 2 hold the prefabs for RaceFlag1, RaceFlag2 and RaceFlag3.
    /// </summary>
    public GameObject[] raceFlagObjs;
    public GameObject obeliskObj;
    public GameObject witchesEyeObj;
    public GameObject kingOfTheHillGoblinObj;
    /// <summary>
    /// Each entry is one torch set. BuildDungeon picks one set at random per build, and GetTorch
    /// picks a facing prefab within it.
    /// </summary>
    public TorchObject[] torchObjs;
    public DungeonTileSet dungeonTileSet;
    /// <summary>
    /// Slot 0 is the regular exit and slot 1 the dugout portal.
    /// </summary>
    public GameObject[] dungeonExitObj;
    /// <summary>
    /// Set in Awake, so if several builders wake up the last one wins. BuildKingOfTheHillQuest
    /// reads zone roots through this reference.
    /// </summary>
    public static DungeonEnvironmentBuilder instance;

    /// <summary>
    /// Holds the data of the most recent BuildDungeon call. The builders below receive the data as
    /// a parameter of the same name, which shadows this field inside them.
    /// </summary>
    public DungeonData dungeonData;
    /// <summary>
    /// Root of the whole built hierarchy. BuildDungeonRootObjects destroys the previous root before
    /// creating a new one, and BuildDungeon moves the root to the dungeon offset once everything is
    /// placed.
    /// </summary>
    [HideInInspector]
    public GameObject currentDungeonRootObj;
    /// <summary>
    /// Parent for empty filler tiles. It sits outside the zone roots, so deactivating zones never
    /// hides these tiles.
    /// </summary>
    GameObject emptyTilesRootObj;
    /// <summary>
    /// One root per zone, indexed by zone id. Everything parented here is hidden or shown together
    /// when that zone root is deactivated or activated.
    /// </summary>
    [HideInInspector]
    public GameObject[] zoneDungeonRootObjs;
    /// <summary>
    /// Parent for all door objects. Each door joins two zones, so it is kept out of both zone
    /// roots.
    /// </summary>
    GameObject doorRootObj;
    /// <summary>
    /// Quest objects of the last build. Only the quest builders reassign this array, so a build
    /// whose quest type is Null or unlisted keeps the previous array.
    /// </summary>
    [HideInInspector]
    public GameObject[] currentQuestObjs = new GameObject[0];
    /// <summary>
    /// Filled only by BuildObeliskQuest; builds of other quest types leave the previous array in
    /// place.
    /// </summary>
    [HideInInspector]
    public Obelisk[] currentObelisks = new Obelisk[0];
    /// <summary>
    /// Index into torchObjs, chosen at random at the start of each BuildDungeon and read by
    /// BuildTorches.
    /// </summary>
    public int currentTorchIndex;

    /// <summary>
    /// Returns the prefab itself, not an instance, and callers Instantiate it. The other getters
    /// below that simply return a field or an array slot work the same way.
    /// </summary>
    GameObject GetEmptyTile()
    {
        return emptyTileObj;
    }

    /// <summary>
    /// Instantiates a random floor variant at the origin and sets every DungeonTile in its
    /// hierarchy to the environment type; the caller then positions and parents it. Int
    /// Random.Range excludes the upper bound, so any index from 0 to Length-1 can come out, and the
    /// array needs at least one entry. The other tile getters follow the same
    /// instantiate-then-retype pattern.
    /// </summary>
    GameObject GetFloorTile(Dungeon.Type environmentType)
    {
        GameObject floorTileObj = Instantiate(dungeonTileSet.FloorTileObjs[UnityEngine.Random.Range(0, dungeonTileSet.FloorTileObjs.Length)], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = floorTileObj.GetComponentsInChildren<DungeonTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return floorTileObj;
    }

    /// <summary>
    /// The prefab is picked by the enum's ordinal, so FloorOverhangObjs must follow the
    /// FloorOverhangType order.
    /// </summary>
    GameObject GetOverhangTile(Dungeon.Type environmentType, FloorOverhangType overHangType)
    {
        GameObject floorOverhangTileObj = Instantiate(dungeonTileSet.FloorOverhangObjs[(int)overHangType], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = floorOverhangTileObj.GetComponentsInChildren<DungeonTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return floorOverhangTileObj;
    }

    /// <summary>
    /// Slot 1 is used when BuildTiles finds Floor north of the door, meaning the passage runs
    /// north–south. Slot 0 is used for all other doors, which are treated as east–west.
    /// </summary>
    GameObject GetDoor(Dungeon.Type environmentType, bool verticalDoor)
    {
        int index = verticalDoor ? 1 : 0;
        GameObject floorDoorObj = Instantiate(dungeonTileSet.DoorObjs[index], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = floorDoorObj.GetComponentsInChildren<DungeonTile>();
        for(int i = 0;i < tiles.Length;i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return floorDoorObj;
    }

    /// <summary>
    /// The slot comes from DirectionHelper.DirectionToIndex, so DoorFloorObj must be ordered the
    /// way that helper numbers directions. BuildTiles requests either a North and South pair or an
    /// East and West pair.
    /// </summary>
    GameObject GetDoorFloorTile(Dungeon.Type environmentType, Direction direction)
    {
        int index = DirectionHelper.DirectionToIndex(direction);
        GameObject floorDoorObj = Instantiate(dungeonTileSet.DoorFloorObj[index], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = floorDoorObj.GetComponentsInChildren<DungeonTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return floorDoorObj;
    }

    GameObject GetDoorOverhangTile(Dungeon.Type environmentType, DoorOverhangType overHangType)
    {
        GameObject doorOverhangTileObj = Instantiate(dungeonTileSet.DoorOverhangObjs[(int)overHangType], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = doorOverhangTileObj.GetComponentsInChildren<DungeonTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return doorOverhangTileObj;
    }

    /// <summary>
    /// East picks slot 0; any other direction, not only West, picks slot 1.
    /// </summary>
    GameObject GetDoorWall(Dungeon.Type environmentType, Direction direction)
    {
        int index = direction == Direction.East ? 0 : 1;
        GameObject doorWallObj = Instantiate(dungeonTileSet.DoorWallObj[index], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = doorWallObj.GetComponentsInChildren<DungeonTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return doorWallObj;
    }

    /// <summary>
    /// Like floor tiles, wall tops pick a random variant on every call, so the array must not be
    /// empty.
    /// </summary>
    GameObject GetWallTop(Dungeon.Type environmentType)
    {
        GameObject wallTopObj = Instantiate(dungeonTileSet.WallTopObjs[UnityEngine.Random.Range(0, dungeonTileSet.WallTopObjs.Length)], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = wallTopObj.GetComponentsInChildren<DungeonTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return wallTopObj;
    }

    GameObject GetHorizontalWall(Dungeon.Type environmentType, WallHorizontalType wallType)
    {
        // Starts at 2 so that EastCorner, the one case not tested below, lands in slot 2.
        int index = 2;
        if (wallType == WallHorizontalType.WestCorner)
        {
            index = 1;
        }
        else if (wallType == WallHorizontalType.Straight)
        {
            index = 0;
        }
        GameObject wallHorzObj = Instantiate(dungeonTileSet.WallHorizontalObjs[index], Vector3.zero, Quaternion.identity);
        DungeonTile[] tiles = wallHorzObj.GetComponentsInChildren<DungeonTile>();
        for (int i = 0; i < tiles.Length; i++)
        {
            tiles[i].SetDungeonTileType(environmentType);
        }
        return wallHorzObj;
    }

    /// <summary>
    /// Any direction other than North, East or South, including West and Null, returns slot 3.
    /// </summary>
    GameObject GetGargoyleTrap(Direction direction)
    {
        if (direction == Direction.North)
        {
            return gargoyleTrapObjs[0];
        }
        else if (direction == Direction.East)
        {
            return gargoyleTrapObjs[1];
        }
        else if (direction == Direction.South)
        {
            return gargoyleTrapObjs[2];
        }
        else
        {
            return gargoyleTrapObjs[3];
        }
    }

    GameObject GetSpearTrap()
    {
        return spearTrapObj;
    }

    GameObject GetCTFFlag(int teamId)
    {
        return ctfFlagObjs[teamId];
    }

    GameObject GetRaceFlag(int flagId)
    {
        return raceFlagObjs[flagId];
    }

    GameObject GetObelisk()
    {
        return obeliskObj;
    }

    GameObject GetWitchesEye()
    {
        return witchesEyeObj;
    }

    GameObject GetKingOfTheHillGoblin()
    {
        return kingOfTheHillGoblinObj;
    }

    /// <summary>
    /// Public so other code can fetch a torch prefab from a chosen set. Facing slots inside a set
    /// follow a different order from the gargoyle traps: South 0, West or any unlisted direction 1,
    /// North 2, East 3.
    /// </summary>
    public GameObject GetTorch(Direction direction, int torchIndex)
    {
        GameObject[] facingTorchObjs = torchObjs[torchIndex].torchFacingObjs;
        if (direction == Direction.North)
        {
            return facingTorchObjs[2];
        }
        else if (direction == Direction.East)
        {
            return facingTorchObjs[3];
        }
        else if (direction == Direction.South)
        {
            return facingTorchObjs[0];
        }
        else
        {
            return facingTorchObjs[1];
        }
    }

    GameObject GetChest()
    {
        return chestObj;
    }

    GameObject GetBreakable()
    {
        return breakableObj;
    }

    GameObject GetZoneLight(int teamId)
    {
        return zoneLightObjs[teamId];
    }

    /// <summary>
    /// BuildDungeonExit passes true only when the current dungeon level is 3, which selects slot 1.
    /// </summary>
    GameObject GetDungeonExit(bool dugoutPortal)
    {
        if(dugoutPortal)
        {
            return dungeonExitObj[1];
        }
        else
        {
            return dungeonExitObj[0];
        }
    }

    void Awake()
    {
        // Registers this component in the static field that other code and BuildKingOfTheHillQuest
        // read.
        instance = this;
    }

    void Update()
    {
    }

    /// <summary>
    /// Gauntlet floors spawn AI on team 100, close the non-team zones, skip zone lights and place
    /// an exit in the second team spawn zone.
    /// </summary>
    public void BuildGauntletDungeon(DungeonData _dungeonData)
    {
        BuildDungeon(_dungeonData, 100, true, true, false, true);
    }

    /// <summary>
    /// Boss floors spawn no AI and leave every zone open and marked active, with no lights and no
    /// exit.
    /// </summary>
    public void BuildGauntletBossDungeon(DungeonData _dungeonData)
    {
        BuildDungeon(_dungeonData, 100, false, false, false, false);
    }

    /// <summary>
    /// Tournament builds spawn AI on team 100, close the non-team zones and add zone lights, with
    /// no exit.
    /// </summary>
    public void BuildTournamentDungeon(DungeonData _dungeonData)
    {
        BuildDungeon(_dungeonData, 100, true, true, true, false);
    }

    /// <summary>
    /// Menu builds spawn AI with team id -1, keep all zones open and add zone lights, with no exit.
    /// </summary>
    public void BuildMenuDungeon(DungeonData _dungeonData)
    {
        BuildDungeon(_dungeonData, -1, true, false, true, false);
    }

    /// <summary>
    /// Rebuilds the whole environment for one DungeonData. The root hierarchy must exist before any
    /// builder parents into it. Quest objects are built while Breakable features are still set,
    /// because BuildBreakables clears those features later. Parenting keeps world positions, so
    /// everything placed before the root move shifts by DUNGEON_OFFSET_POS. AI spawned after the
    /// move does not shift. aiTeamId is only passed on to SpawnDungeonAI.
    /// </summary>
    public void BuildDungeon(DungeonData _dungeonData, int aiTeamId, bool spawnAI, bool closedDungeon, bool zoneLights, bool buildExit)
    {
        System.Diagnostics.Stopwatch watch = new System.Diagnostics.Stopwatch();
        watch.Start();

        dungeonData = _dungeonData;
        // Chosen once per build, so every torch in this dungeon comes from the same set. Range
        // excludes the upper bound, giving 0 to torchObjs.Length - 1.
        currentTorchIndex = UnityEngine.Random.Range(0, torchObjs.Length);

        // Exit placement and exit-zone hiding both read teamSpawnZoneId[1], so when buildExit is
        // true the data needs at least two team spawn zones.
        int spawnZoneIndex = 1;
        

        // Must run first, because it creates the zone roots that all later builders index by zone
        // id. Unity defers Destroy of the old root to the end of the frame, but
        // currentDungeonRootObj already points at the new root once this returns.
        BuildDungeonRootObjects(dungeonData);
        BuildTiles(dungeonData);

        // A Null quest type skips quest objects entirely.
        if(dungeonData.questType != QuestMode.QuestType.Null)
        {
            BuildQuestObjects(dungeonData, dungeonData.questType);
        }

        if(buildExit)
        {
            BuildDungeonExit(dungeonData, dungeonData.teamSpawnZoneId[spawnZoneIndex]);
        }

        // These four builders each scan the whole grid for different features. BuildTorches also
        // depends on currentTorchIndex having been picked above.
        BuildTraps(dungeonData);
        BuildTorches(dungeonData);
        BuildChests(dungeonData);
        BuildBreakables(dungeonData);

        if(zoneLights)
        {
            BuildZoneLights(dungeonData);
        }

        // Moves every object parented under the root so far. The builders above placed objects in
        // the unshifted NodePointToWorld frame and depend on this shift.
        currentDungeonRootObj.transform.position = DungeonCreator.DUNGEON_OFFSET_POS;

        // Runs after the move, so AI objects keep whatever world position AISpawnController gave
        // them when they are parented.
        if(spawnAI)
        {
            SpawnDungeonAI(dungeonData, aiTeamId);
        }

        // On the closed path only team zones stay active, and the zoneActive flags are left
        // untouched. On the open path every zone root stays active and each zone's zoneActive flag
        // is set to true.
        if(closedDungeon)
        {
            CloseDungeonZones(dungeonData);

            // The exit zone is a team zone, so CloseDungeonZones leaves it active. It is hidden
            // here separately, together with the exit placed inside it.
            if(buildExit)
            {
                zoneDungeonRootObjs[dungeonData.teamSpawnZoneId[spawnZoneIndex]].SetActive(false);
            }
        }
        else
        {
            for(int i = 0;i < dungeonData.dungeonZones.Length;i++)
            {
                dungeonData.dungeonZones[i].zoneActive = true;
            }
        }

        // EmptyTiles is created active; this keeps it active whatever happened to the zones.
        emptyTilesRootObj.SetActive(true);

        watch.Stop();

        Debug.Log("<color=green> DUNGEON ENVIRONMENT COMPLETE - duration: " + watch.ElapsedMilliseconds + "ms</color>");
    }

    /// <summary>
    /// Builds the fresh hierarchy: __DungeonRoot, then one "Zone i" child per zone with a
    /// DoorActive component, then Doors and EmptyTiles. zoneDungeonRootObjs is reallocated to the
    /// zone count, so every zone id in the data must lie between 0 and Length-1.
    /// </summary>
    void BuildDungeonRootObjects(DungeonData dungeonData)
    {
        if(currentDungeonRootObj != null)
        {
            Destroy(currentDungeonRootObj);
        }

        currentDungeonRootObj = new GameObject();
        currentDungeonRootObj.name = "__DungeonRoot";
        zoneDungeonRootObjs = new GameObject[dungeonData.dungeonZones.Length];
        for(int i = 0;i < dungeonData.dungeonZones.Length;i++)
        {
            zoneDungeonRootObjs[i] = new GameObject();
            zoneDungeonRootObjs[i].name = "Zone " + i;
            zoneDungeonRootObjs[i].transform.parent = currentDungeonRootObj.transform;
            // BuildTiles adds each door to the DoorActive door lists of both zones it joins.
            zoneDungeonRootObjs[i].AddComponent<DoorActive>();
        }

        doorRootObj = new GameObject();
        doorRootObj.name = "Doors";
        doorRootObj.transform.parent = currentDungeonRootObj.transform;

        emptyTilesRootObj = new GameObject();
        emptyTilesRootObj.name = "EmptyTiles";
        emptyTilesRootObj.transform.parent = currentDungeonRootObj.transform;
    }

    /// <summary>
    /// Walks every grid cell column by column and emits visual pieces for its node type, chosen
    /// from its 3×3 neighbourhood. Empty cells get a filler tile under EmptyTiles. Floor, door and
    /// wall pieces go under the root of the zone they face, so a wall between two zones can be
    /// split across both zone roots. Depths: 0 for empty tiles, overhangs and side walls, 2 for
    /// wall tops and door walls, 4 for floors and door floors; doors keep NodePointToWorld's z of
    /// 0.
    /// </summary>
    void BuildTiles(DungeonData dungeonData)
    {
        Dungeon.Type environmentType = dungeonData.dungeonSettings.Type;
        DungeonNode[,] dungeonNodes = dungeonData.dungeonNodes;
        for (int pointX = 0; pointX < dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonNodes.GetLength(1); pointY++)
            {
                Vector3 tilePos = NodePointToWorld(pointX, pointY);
                // Name prefix that shows each instance's grid cell, for example "[3, 2] - Floor".
                string debugString = "[" + pointX + ", " + pointY + "] - ";
                DungeonNode[,] neighbourNodes = GetNeighbourNodes(pointX, pointY, dungeonNodes);
                if (dungeonNodes[pointX, pointY].nodeType == DungeonNode.NodeType.Empty)
                {
                    tilePos.z = 0f;
                    GameObject emptyTileObj = Instantiate(GetEmptyTile(), tilePos, Quaternion.identity);
                    emptyTileObj.name = debugString + "Empty - 1";
                    emptyTileObj.transform.SetParent(emptyTilesRootObj.transform);
                }
                else if (dungeonNodes[pointX, pointY].nodeType == DungeonNode.NodeType.Floor)
                {
                    // tilePos is reused below. The overhang resets z to 0 but keeps this cell's x
                    // and y, so it shares the floor's position at a different depth.
                    tilePos.z = 4f;
                    GameObject dungeonTileObj = GetFloorTile(environmentType);
                    dungeonTileObj.transform.position = tilePos;
                    dungeonTileObj.name = debugString + "Floor";
                    dungeonTileObj.transform.SetParent(zoneDungeonRootObjs[dungeonNodes[pointX, pointY].zoneId].transform);

                    // Only floor cells with a wall directly south get an overhang, and its variant
                    // depends on the south-west and south-east cells. Off-grid cells are null and
                    // never count as Wall, so at the grid edge the missing diagonal is treated as
                    // open.
                    if (IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Wall))
                    {
                        tilePos.z = 0f;
                        // Neither diagonal is a wall: End. Only the south-east is a wall: Left.
                        // Only the south-west is a wall: Right. Both are walls: Straight.
                        if (!IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Wall) && !IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Wall))
                        {
                            GameObject wallOverhangObj = GetOverhangTile(environmentType, FloorOverhangType.End);
                            wallOverhangObj.transform.position = tilePos;
                            wallOverhangObj.name = debugString + "Overhang End";
                            wallOverhangObj.transform.SetParent(zoneDungeonRootObjs[dungeonNodes[pointX, pointY].zoneId].transform);
                        }
                        else if (!IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Wall))
                        {
                            GameObject wallOverhangObj = GetOverhangTile(environmentType, FloorOverhangType.Left);
                            wallOverhangObj.transform.position = tilePos;
                            wallOverhangObj.name = debugString + "Overhang Left";
                            wallOverhangObj.transform.SetParent(zoneDungeonRootObjs[dungeonNodes[pointX, pointY].zoneId].transform);
                        }
                        else if (!IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Wall))
                        {
                            GameObject wallOverhangObj = GetOverhangTile(environmentType, FloorOverhangType.Right);
                            wallOverhangObj.transform.position = tilePos;
                            wallOverhangObj.name = debugString + "Overhang Right";
                            wallOverhangObj.transform.SetParent(zoneDungeonRootObjs[dungeonNodes[pointX, pointY].zoneId].transform);
                        }
                        else
                        {
                            GameObject wallOverhangObj = GetOverhangTile(environmentType, FloorOverhangType.Straight);
                            wallOverhangObj.transform.position = tilePos;
                            wallOverhangObj.name = debugString + "Overhang Straight";
                            wallOverhangObj.transform.SetParent(zoneDungeonRootObjs[dungeonNodes[pointX, pointY].zoneId].transform);
                        }
                    }
                }
                else if (dungeonNodes[pointX, pointY].nodeType == DungeonNode.NodeType.Door)
                {
                    // A door with Floor to the north joins a north zone and a south zone; any
                    // other door is treated as joining east and west. NeighbourNode returns null
                    // for off-grid cells, so both cells on the chosen axis must be on the grid
                    // before their zoneId can be read.
                    if (IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Floor))
                    {
                        GameObject doorObj = GetDoor(environmentType, true);
                        doorObj.transform.position = tilePos;
                        doorObj.name = debugString + "Door";
                        doorObj.transform.SetParent(doorRootObj.transform);
                        // zoneIds[0] is the north zone and zoneIds[1] the south zone.
                        // Door.Initiate receives the zone roots in the same order. The door is
                        // then registered with both zones, initiated and deactivated.
                        int[] zoneIds = new int[]{ NeighbourNode(neighbourNodes, Direction.North).zoneId, NeighbourNode(neighbourNodes, Direction.South).zoneId };
                        zoneDungeonRootObjs[zoneIds[0]].GetComponent<DoorActive>().doors.Add(doorObj);
                        zoneDungeonRootObjs[zoneIds[1]].GetComponent<DoorActive>().doors.Add(doorObj);
                        doorObj.GetComponent<Door>().Initiate(dungeonNodes[pointX, pointY], new GameObject[]{ zoneDungeonRootObjs[zoneIds[0]], zoneDungeonRootObjs[zoneIds[1]] }, zoneIds);
                        doorObj.SetActive(false);

                        // Both floor pieces share the door cell at z 4, with one parented to each
                        // side's zone. When one zone is hidden, the other zone's half of the
                        // doorway stays visible.
                        Vector3 doorFloorTilePos = tilePos;
                        doorFloorTilePos.z = 4f;

                        GameObject doorFloorNorthTileObj = GetDoorFloorTile(environmentType, Direction.North);
                        doorFloorNorthTileObj.transform.position = doorFloorTilePos;
                        doorFloorNorthTileObj.name = debugString + "Door Floor North";
                        doorFloorNorthTileObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.North).zoneId].transform);

                        GameObject doorFloorSouthTileObj = GetDoorFloorTile(environmentType, Direction.South);
                        doorFloorSouthTileObj.transform.position = doorFloorTilePos;
                        doorFloorSouthTileObj.name = debugString + "Door Floor South";
                        doorFloorSouthTileObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.South).zoneId].transform);
                    }
                    else
                    {
                        GameObject doorObj = GetDoor(environmentType, false);
                        doorObj.transform.position = tilePos;
                        doorObj.name = debugString + "Door";
                        doorObj.transform.SetParent(doorRootObj.transform);
                        // East zone first, then west, in the same order as the roots passed to
                        // Door.Initiate.
                        int[] zoneIds = new int[] { NeighbourNode(neighbourNodes, Direction.East).zoneId, NeighbourNode(neighbourNodes, Direction.West).zoneId };
                        zoneDungeonRootObjs[zoneIds[0]].GetComponent<DoorActive>().doors.Add(doorObj);
                        zoneDungeonRootObjs[zoneIds[1]].GetComponent<DoorActive>().doors.Add(doorObj);
                        doorObj.GetComponent<Door>().Initiate(dungeonNodes[pointX, pointY], new GameObject[] { zoneDungeonRootObjs[zoneIds[0]], zoneDungeonRootObjs[zoneIds[1]] }, zoneIds);
                        doorObj.SetActive(false);

                        Vector3 doorFloorTilePos = tilePos;
                        doorFloorTilePos.z = 4f;

                        GameObject doorFloorNorthTileObj = GetDoorFloorTile(environmentType, Direction.East);
                        doorFloorNorthTileObj.transform.position = doorFloorTilePos;
                        doorFloorNorthTileObj.name = debugString + "Door Floor East";
                        doorFloorNorthTileObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.East).zoneId].transform);

                        GameObject doorFloorSouthTileObj = GetDoorFloorTile(environmentType, Direction.West);
                        doorFloorSouthTileObj.transform.position = doorFloorTilePos;
                        doorFloorSouthTileObj.name = debugString + "Door Floor West";
                        doorFloorSouthTileObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.West).zoneId].transform);

                        // Horizontal doors also get two overhang pieces on the door cell. The west
                        // piece becomes a corner when the south-west cell is Floor or Door and
                        // belongs to the west zone; the east piece follows the same rule with the
                        // south-east cell and the east zone.
                        if (IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Floor) || IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Door))
                        {
                            GameObject doorOverhangObj = GetDoorOverhangTile(environmentType, DoorOverhangType.LeftCorner);
                            doorOverhangObj.transform.position = tilePos;
                            doorOverhangObj.name = debugString + "Door Overhang Left Corner";
                            doorOverhangObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.West).zoneId].transform);
                        }
                        else
                        {
                            GameObject doorOverhangObj = GetDoorOverhangTile(environmentType, DoorOverhangType.Left);
                            doorOverhangObj.transform.position = tilePos;
                            doorOverhangObj.name = debugString + "Door Overhang Left";
                            doorOverhangObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.West).zoneId].transform);
                        }

                        if (IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Floor) || IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Door))
                        {
                            GameObject doorOverhangObj = GetDoorOverhangTile(environmentType, DoorOverhangType.RightCorner);
                            doorOverhangObj.transform.position = tilePos;
                            doorOverhangObj.name = debugString + "Door Overhang Right Corner";
							doorOverhangObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.East).zoneId].transform);
                        }
                        else
                        {
                            GameObject doorOverhangObj = GetDoorOverhangTile(environmentType, DoorOverhangType.Right);
                            doorOverhangObj.transform.position = tilePos;
                            doorOverhangObj.name = debugString + "Door Overhang Right";
							doorOverhangObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.East).zoneId].transform);
                        }
                    }
                }
                else if (dungeonNodes[pointX, pointY].nodeType == DungeonNode.NodeType.Wall)
                {
                    // Wall pieces are chosen by what lies south first. A door below gets two
                    // door-wall halves, and a floor below gets a wall top. Any other wall cell is
                    // then tested for side walls and fillers.
                    if (IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Door))
                    {
                        tilePos.z = 2f;
                        // The east half goes under the south-west cell's zone and the west half
                        // under the south-east cell's zone, so both diagonals must be on the grid.
                        GameObject doorWallRightObj = GetDoorWall(environmentType, Direction.East);
                        doorWallRightObj.transform.position = tilePos;
                        doorWallRightObj.name = debugString + "Door Wall East";
                        doorWallRightObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.SouthWest).zoneId].transform);

                        GameObject doorWallLeftObj = GetDoorWall(environmentType, Direction.West);
                        doorWallLeftObj.transform.position = tilePos;
                        doorWallLeftObj.name = debugString + "Door Wall West";
                        doorWallLeftObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.SouthEast).zoneId].transform);
                    }
                    else if (IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Floor))
                    {
                        tilePos.z = 2f;
                        GameObject wallTopObj = GetWallTop(environmentType);
                        wallTopObj.transform.position = tilePos;
                        wallTopObj.name = debugString + "Wall Top";
                        wallTopObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.South).zoneId].transform);
                    }
                    else
                    {
                        // The east and west sides are tested independently, so one wall cell can
                        // receive two side pieces. A straight piece needs a wall directly south
                        // and Floor or Door to the south-east, and it is rotated 180° about z
                        // while the west version is not. When the south-east cell is a Door, the
                        // piece goes under the east neighbour's zone.
                        if((IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Floor) || IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Door)) &&
                            IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Wall))
                        {
                            GameObject wallObj = GetHorizontalWall(environmentType, WallHorizontalType.Straight);
                            wallObj.transform.position = tilePos;
                            wallObj.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, 180f));
                            wallObj.name = debugString + "Wall Horizontal Straight East";
                            if (IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Floor))
                            {
                                wallObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.SouthEast).zoneId].transform);
                            }
                            else
                            {
                                wallObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.East).zoneId].transform);
                            }
                        }
                        else if(IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Floor))
                        {
                            // Reached when the straight case fails; Floor directly east then makes
                            // this cell an east corner.
                            GameObject wallObj = GetHorizontalWall(environmentType, WallHorizontalType.EastCorner);
                            wallObj.transform.position = tilePos;
                            wallObj.name = debugString + "Wall Horizontal Right Corner";
                            wallObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.East).zoneId].transform);
                        }

                        // Mirror of the east test using the south-west and west cells, without the
                        // rotation.
                        if ((IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Floor) || IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Door)) &&
                            IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Wall))
                        {
                            GameObject wallObj = GetHorizontalWall(environmentType, WallHorizontalType.Straight);
                            wallObj.transform.position = tilePos;
                            wallObj.name = debugString + "Wall Horizontal Straight West";
                            if (IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Floor))
                            {
                                wallObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.SouthWest).zoneId].transform);
                            }
                            else
                            {
                                wallObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.West).zoneId].transform);
                            }
                        }
                        else if(IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Floor))
                        {
                            GameObject wallObj = GetHorizontalWall(environmentType, WallHorizontalType.WestCorner);
                            wallObj.transform.position = tilePos;
                            wallObj.name = debugString + "Wall Horizontal Right Corner";
                            wallObj.transform.SetParent(zoneDungeonRootObjs[NeighbourNode(neighbourNodes, Direction.West).zoneId].transform);
                        }

                        // A wall cell that is open only to the north, with no Floor or Door west,
                        // east or on any of the three southern cells, gets an empty filler tile at
                        // z 0. None of the side pieces above can have been placed in that case.
                        if (IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Floor) || IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Door))
                        {
                            if(!IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Floor) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Door) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Floor) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Door) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Floor) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.SouthWest, DungeonNode.NodeType.Door) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Floor) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Door) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Floor) &&
                                !IsNeighbourNodeType(neighbourNodes, Direction.SouthEast, DungeonNode.NodeType.Door))
                            {
                                tilePos.z = 0f;
                                GameObject emptyTile = Instantiate(GetEmptyTile(), tilePos, Quaternion.identity);
                                emptyTile.name = debugString + "Empty - 2";
                                emptyTile.transform.SetParent(emptyTilesRootObj.transform);
                            }
                        }

                        // A wall cell with a wall to the north, empty space or the grid edge to
                        // the south and a wall on at least one side also gets a filler. Inside
                        // this block southEmpty and northWall are always true, and all four flags
                        // only feed the object name.
                        if (IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Wall) && IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Empty))
                        {
                            if(IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Wall) || IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Wall))
                            {
                                tilePos.z = 0f;
                                bool eastEmpty = IsNeighbourNodeType(neighbourNodes, Direction.East, DungeonNode.NodeType.Empty);
                                bool westEmpty = IsNeighbourNodeType(neighbourNodes, Direction.West, DungeonNode.NodeType.Empty);
                                bool southEmpty = IsNeighbourNodeType(neighbourNodes, Direction.South, DungeonNode.NodeType.Empty);
                                bool northWall = IsNeighbourNodeType(neighbourNodes, Direction.North, DungeonNode.NodeType.Wall);
                                GameObject emptyTile = Instantiate(GetEmptyTile(), tilePos, Quaternion.identity);
                                emptyTile.name = debugString + "Empty - 3" + ",  eastEmpty: " + eastEmpty + "  westEmpty: " + westEmpty + "  southEmpty: " + southEmpty + "  northWall: " + northWall;
                                emptyTile.transform.SetParent(emptyTilesRootObj.transform);
                            }
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places the exit 3 units below the centre of the zone's bounding box. Example: a zone
    /// spanning x 2..6 and y 1..4 centres at (4, 2.5), which maps to world (96, -156), so the exit
    /// lands at (96, -159).
    /// </summary>
    void BuildDungeonExit(DungeonData dungeonData, int _zoneId)
    {
        Vector3 exitPos = GetZoneCenterPosition(dungeonData.dungeonZones[_zoneId].nodes);
        exitPos += new Vector3(0f, -3f, 0f);
        // Reads ApplicationData.CurrentGameData.DungeonLevel, so game data must be present
        // whenever an exit is built.
        GameObject dungeonExit = Instantiate(GetDungeonExit(ApplicationData.CurrentGameData.DungeonLevel == 3), exitPos, Quaternion.identity);
        dungeonExit.transform.name = "Dungeon Exit";
        dungeonExit.transform.parent = zoneDungeonRootObjs[_zoneId].transform;
    }

    /// <summary>
    /// Dispatches to one builder per quest type. Any type not listed builds nothing and leaves
    /// currentQuestObjs unchanged.
    /// </summary>
    void BuildQuestObjects(DungeonData dungeonData, QuestMode.QuestType questType)
    {
        Debug.Log("questType: " + questType);
        if(questType == QuestMode.QuestType.CaptureTheFlag)
        {
            BuildCTFQuest(dungeonData);
        }
        else if(questType == QuestMode.QuestType.Race)
        {
            BuildRaceQuest(dungeonData);
        }
        else if(questType == QuestMode.QuestType.Obelisk)
        {
            BuildObeliskQuest(dungeonData);
        }
        else if(questType == QuestMode.QuestType.WitchesEye)
        {
            BuildWitchesEyeQuest(dungeonData);
        }
        else if(questType == QuestMode.QuestType.KingOfTheHill)
        {
            BuildKingOfTheHillQuest(dungeonData);
        }
    }

    /// <summary>
    /// Places one flag per team spawn zone, in spawn order. For spawn index i it looks for the
    /// first node in that zone whose feature is TeamFlag(i+1); indexes above 3 fall back to
    /// TeamFlag1. Each zone must hold its flag feature, or ctfNode stays null and reading its
    /// indices fails. CurrentTeams must return at least as many teams as there are spawn zones.
    /// </summary>
    void BuildCTFQuest(DungeonData dungeonData)
    {
        currentQuestObjs = new GameObject[dungeonData.teamSpawnZoneId.Length];

        Team[] curTeams = ApplicationData.CurrentGameData.CurrentTeams();
        for (int i = 0; i < dungeonData.teamSpawnZoneId.Length; i++)
        {
            DungeonZone zone = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[i]];
            DungeonNode ctfNode = null;
            DungeonNode.NodeFeatureType featureType = DungeonNode.NodeFeatureType.TeamFlag1;
            if (i == 0)
            {
                featureType = DungeonNode.NodeFeatureType.TeamFlag1;
            }
            else if (i == 1)
            {
                featureType = DungeonNode.NodeFeatureType.TeamFlag2;
            }
            else if (i == 2)
            {
                featureType = DungeonNode.NodeFeatureType.TeamFlag3;
            }
            else if (i == 3)
            {
                featureType = DungeonNode.NodeFeatureType.TeamFlag4;
            }
            for (int j = 0; j < zone.nodes.Length; j++)
            {
                // Reads the grid node at the zone node's indices, so the feature tested is the one
                // stored in dungeonNodes.
                DungeonNode node = dungeonData.dungeonNodes[zone.nodes[j].indexX, zone.nodes[j].indexY];
                if (node.nodeFeatureType == featureType)
                {
                    // Only the first match in the zone's node order is used.
                    ctfNode = node;
                    break;
                }
            }

            // The flag sits at the node's world point plus the node's feature offset. The team
            // enum value selects the flag prefab, and currentQuestObjs keeps spawn order.
            Vector3 ctfFlagPos = NodePointToWorld(ctfNode.indexX, ctfNode.indexY);
            ctfFlagPos += new Vector3(ctfNode.featureOffsetPosition.x, ctfNode.featureOffsetPosition.y, 0f);
            GameObject ctfFlagObj = Instantiate(GetCTFFlag((int)curTeams[i]), ctfFlagPos, Quaternion.identity);
            ctfFlagObj.transform.name = "CTF Flag - Team " + i;
            ctfFlagObj.transform.parent = zoneDungeonRootObjs[dungeonData.teamSpawnZoneId[i]].transform;
            currentQuestObjs[i] = ctfFlagObj;
        }
    }

    /// <summary>
    /// Collects race flag nodes column by column, then instantiates the matching prefab at each
    /// node with no feature offset. The array is sized by the number of flags found but filled by
    /// flag id, so the slots line up only when the grid holds RaceFlag1 to RaceFlagN once each. For
    /// example, RaceFlag1 and RaceFlag2 fill slots 0 and 1. With only RaceFlag3 present, the array
    /// has one slot and index 2 is out of range.
    /// </summary>
    void BuildRaceQuest(DungeonData dungeonData)
    {
        List<DungeonNode> flagNodes = new List<DungeonNode>();
        for (int pointX = 0; pointX < dungeonData.dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonData.dungeonNodes.GetLength(1); pointY++)
            {
                if (dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.RaceFlag1 ||
                   dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.RaceFlag2 ||
                   dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.RaceFlag3)
                {
                    flagNodes.Add(dungeonData.dungeonNodes[pointX, pointY]);
                }
            }
        }

        currentQuestObjs = new GameObject[flagNodes.Count];
        for (int i = 0; i < flagNodes.Count; i++)
        {
            GameObject flagObj = null;
            int flagId = 0;
            if (flagNodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.RaceFlag1)
            {
                flagId = 0;
                flagObj = GetRaceFlag(0);
            }
            else if (flagNodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.RaceFlag2)
            {
                flagId = 1;
                flagObj = GetRaceFlag(1);
            }
            else if (flagNodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.RaceFlag3)
            {
                flagId = 2;
                flagObj = GetRaceFlag(2);
            }

            Vector3 flagPos = NodePointToWorld(flagNodes[i].indexX, flagNodes[i].indexY);
            GameObject raceFlag = Instantiate(flagObj, flagPos, Quaternion.identity);
            raceFlag.transform.name = "Race Flag - Team " + flagId;

            // The parent zone is read back from the grid cell at the node's indices.
            raceFlag.transform.SetParent(zoneDungeonRootObjs[dungeonData.dungeonNodes[flagNodes[i].indexX, flagNodes[i].indexY].zoneId].transform);

            currentQuestObjs[flagId] = raceFlag;
        }
    }

    /// <summary>
    /// Instantiates an obelisk on each Obelisk node in column-major order, labelled 1, 2, 3 and so
    /// on in that order. Every Obelisk component then gets a reference to the same currentObelisks
    /// array, so each obelisk can reach all the others. The obelisk prefab must carry an Obelisk
    /// component, or the assignment loop fails on a null entry.
    /// </summary>
    void BuildObeliskQuest(DungeonData dungeonData)
    {
        List<GameObject> obeliskObjs = new List<GameObject>();
        int obeliskLabel = 1;
        for (int pointX = 0; pointX < dungeonData.dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonData.dungeonNodes.GetLength(1); pointY++)
            {
                if (dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.Obelisk)
                {
                    Vector3 obeliskPos = NodePointToWorld(dungeonData.dungeonNodes[pointX, pointY].indexX, dungeonData.dungeonNodes[pointX, pointY].indexY);
                    GameObject obeliskObj = Instantiate(GetObelisk(), obeliskPos, Quaternion.identity);
                    obeliskObj.transform.name = "Obelisk " + obeliskLabel;

                    obeliskObj.transform.SetParent(zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].zoneId].transform);

                    obeliskLabel++;
                    obeliskObjs.Add(obeliskObj);
                }
            }
        }

        currentQuestObjs = obeliskObjs.ToArray();
        currentObelisks = new Obelisk[currentQuestObjs.Length];
        for (int i = 0; i < currentQuestObjs.Length; i++)
        {
            currentObelisks[i] = currentQuestObjs[i].GetComponent<Obelisk>();
        }

        for (int i = 0; i < currentQuestObjs.Length; i++)
        {
            currentObelisks[i].obelisks = currentObelisks;
        }
    }

    /// <summary>
    /// Creates the single eye object first, then hands it to whatever holder the grid names: a
    /// chest, a breakable or a spawned AI. The same eye instance goes to every holder node, so
    /// several holder features all reference one object. If there are none, the eye stays
    /// unparented outside the dungeon root and survives the next rebuild unless
    /// RemoveQuestObjectives destroys it.
    /// </summary>
    void BuildWitchesEyeQuest(DungeonData dungeonData)
    {
        GameObject witchesEyeObj = GameObject.Instantiate(GetWitchesEye());
        
        currentQuestObjs = new GameObject[] { witchesEyeObj };

        for (int pointX = 0; pointX < dungeonData.dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonData.dungeonNodes.GetLength(1); pointY++)
            {
                //Witches Eye in chest
                if (dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.WitchesEyeChest)
                {
                        Debug.Log("Witches Eye in a chest.");
                    // The chest sits 2 units above the node's world point, as in BuildChests, and
                    // receives the eye through SetUpQuestChest.
                    Vector3 chestPos = NodePointToWorld(dungeonData.dungeonNodes[pointX, pointY].indexX, dungeonData.dungeonNodes[pointX, pointY].indexY);
                    chestPos += new Vector3(0f, 2f, 0f);
                    GameObject chestObj = Instantiate(GetChest(), chestPos, Quaternion.identity);
                    chestObj.transform.parent = zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].zoneId].transform;
                    chestObj.GetComponent<Chest>().SetUpQuestChest(witchesEyeObj);

                    chestObj.transform.SetParent(zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].zoneId].transform);
                }
                //Witches Eye in a breakable
                else if (dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.WitchesEyeBarrel)
                {
                    Debug.Log("Witches Eye in a Breakable.");
                    // Uses the node's feature offset and a random breakable type of 0 or 1, since
                    // the int Range excludes 2.
                    Vector3 breakablePos = NodePointToWorld(dungeonData.dungeonNodes[pointX, pointY].indexX, dungeonData.dungeonNodes[pointX, pointY].indexY);
                    breakablePos += new Vector3(dungeonData.dungeonNodes[pointX, pointY].featureOffsetPosition.x, dungeonData.dungeonNodes[pointX, pointY].featureOffsetPosition.y, 0f);
                    GameObject breakableObj = Instantiate(GetBreakable(), breakablePos, Quaternion.identity);
                    breakableObj.transform.SetParent(zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].zoneId].transform);
                    breakableObj.GetComponent<Breakable>().SetUpQuestBreakable(witchesEyeObj);
                    int randomBreakable = UnityEngine.Random.Range(0, 2);
                    breakableObj.GetComponent<Breakable>().SetBreakbleType((Breakable.BreakableType)randomBreakable);
                }
                //Witches Eye held by AI
                else if (dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.WitchesEyeAISpawn)
                {
                    Debug.Log("Witches Eye is being carried by a monster.");
                    // Custom ai spawn
                    if (AISpawnController.instance != null)
                    {
                        // This spawn does not depend on BuildDungeon's spawnAI flag. It uses team
                        // 100 and the node's WorldPosition. The eye is moved onto the AI, parented
                        // to it and deactivated, so it follows the carrier while hidden.
                        GameObject aiObj = AISpawnController.instance.SpawnAI(dungeonData.dungeonNodes[pointX, pointY].WorldPosition, 100);
                        AIBase ai = aiObj.GetComponent<AIBase>();
                        ai.questObjTrans = witchesEyeObj.transform;
                        ai.questObjTrans.position = aiObj.transform.position;
                        ai.questObjTrans.SetParent(aiObj.transform);
                        ai.questObjTrans.gameObject.SetActive(false);
                        aiObj.transform.SetParent(zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].zoneId].transform);

                    }
                    else
                    {
                        Debug.LogError("AISpawnController is null, you need one in the scene you dickhead");
                    }
                }
            }
        }
    }

    /// <summary>
    /// Picks a random non-team zone that still has at least one floor node without a feature, then
    /// a random such node inside it, and places the goblin there. At least one zone must qualify,
    /// because with none Random.Range(0, 0) returns 0 and availableZones[0] does not exist. The
    /// chosen zone passed NodeAvailable, which uses the same test as RandomAvailableNode, so the
    /// returned node is never null.
    /// </summary>
    void BuildKingOfTheHillQuest(DungeonData dungeonData)
    {
        List<int> availableZones = new List<int>();
        for (int i = 0; i < dungeonData.dungeonZones.Length; i++)
        {
            if (!dungeonData.IsZoneIdTeamZone(i) && NodeAvailable(dungeonData.dungeonZones[i]))
            {
                availableZones.Add(i);
            }
        }

        int zoneIndex = UnityEngine.Random.Range(0, availableZones.Count);

        DungeonNode randomNode = RandomAvailableNode(dungeonData.dungeonZones[availableZones[zoneIndex]]);

        GameObject kingOfTheHillGoblinObj = Instantiate(GetKingOfTheHillGoblin(), Vector3.zero, Quaternion.identity);
        // Placed in the unshifted frame like the other quest objects, since the root moves later.
        kingOfTheHillGoblinObj.transform.position = NodePointToWorld(randomNode.indexX, randomNode.indexY);
        // Goes through the static instance's zone roots, which are this component's own roots when
        // it is the registered instance.
        kingOfTheHillGoblinObj.transform.SetParent(instance.zoneDungeonRootObjs[randomNode.zoneId].transform);
        kingOfTheHillGoblinObj.GetComponent<KingOfTheHillGoblin>().Initiate(dungeonData, randomNode.zoneId);

        currentQuestObjs = new GameObject[1];
        currentQuestObjs[0] = kingOfTheHillGoblinObj;
    }

    /// <summary>
    /// Destroys each stored quest object. The array itself is not cleared, so currentQuestObjs
    /// still holds the references afterwards.
    /// </summary>
    public void RemoveQuestObjectives()
    {
        for (int i = 0; i < currentQuestObjs.Length; i++)
        {
            Destroy(currentQuestObjs[i]);
        }
    }

    /// <summary>
    /// Scans every cell for Gargoyle and FloorSpikes features. A trap is placed only when at least
    /// one of the dungeon's two trap type settings belongs to that family. The eligible settings go
    /// into a list, and each trap takes one of them at random, so when both are eligible each is
    /// equally likely.
    /// </summary>
    void BuildTraps(DungeonData dungeonData)
    {
        DungeonNode[,] dungeonNodes = dungeonData.dungeonNodes;
        for (int pointX = 0; pointX < dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonNodes.GetLength(1); pointY++)
            {
                Vector3 trapPos = NodePointToWorld(pointX, pointY);
                if (dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.Gargoyle)
                {
                    if(Trap.IsGargoyleTrap(dungeonData.dungeonSettings.trap_type1) || Trap.IsGargoyleTrap(dungeonData.dungeonSettings.trap_type2))
                    {
                        List<Trap.TrapType> trapList = new List<Trap.TrapType>();
                        if (Trap.IsGargoyleTrap(dungeonData.dungeonSettings.trap_type1))
                        {
                            trapList.Add(dungeonData.dungeonSettings.trap_type1);
                        }

                        if (Trap.IsGargoyleTrap(dungeonData.dungeonSettings.trap_type2))
                        {
                            trapList.Add(dungeonData.dungeonSettings.trap_type2);
                        }

                        // Finds the side of the wall that opens into the feature's associated
                        // zone, or into the node's own zone when that id is -1. Sides are checked
                        // in the order North, East, South, West.
                        Direction wallFacingDirection = WallFacingDirection(pointX, pointY, dungeonNodes, dungeonNodes[pointX, pointY].featureAssociatedZoneId);
                        if (wallFacingDirection == Direction.Null)
                        {
                            Debug.LogError("Gargoyles: Could not find node with associated zone Id. Node(" + pointX + ", " + pointY + "), associated zone id: " + dungeonNodes[pointX, pointY].featureAssociatedZoneId);
                            continue;
                        }
                        int neighbourPosX = 0;
                        int neighbourPosY = 0;

                        // The prefab uses the opposite of the found side, while the 3×3 window
                        // slot comes from the unflipped side. Example: if WallFacingDirection
                        // returns East, the West prefab is used and slot (2,1), the x+1 neighbour,
                        // supplies the zone and the position.
                        if (wallFacingDirection == Direction.South)
                        {
                            wallFacingDirection = Direction.North;
                            neighbourPosX = 1;
                            neighbourPosY = 0;
                        }
                        else if (wallFacingDirection == Direction.North)
                        {
                            wallFacingDirection = Direction.South;
                            neighbourPosX = 1;
                            neighbourPosY = 2;
                        }
                        else if (wallFacingDirection == Direction.East)
                        {
                            wallFacingDirection = Direction.West;
                            neighbourPosX = 2;
                            neighbourPosY = 1;
                        }
                        else if (wallFacingDirection == Direction.West)
                        {
                            wallFacingDirection = Direction.East;
                            neighbourPosX = 0;
                            neighbourPosY = 1;
                        }

                        // The trap is parented to that neighbour's zone and, unless the original
                        // side was South, moved onto the neighbour's cell; a South-side gargoyle
                        // stays on the wall cell. If the neighbour is off the grid, no trap is
                        // placed.
                        Transform toFace = null;
                        DungeonNode[,] neighbourNodes = GetNeighbourNodes(pointX, pointY, dungeonNodes);
                        if (neighbourNodes[neighbourPosX, neighbourPosY] != null)
                        {
                            toFace = zoneDungeonRootObjs[neighbourNodes[neighbourPosX, neighbourPosY].zoneId].transform;
                            if (wallFacingDirection != Direction.North)
                            {
                                trapPos = NodePointToWorld(neighbourNodes[neighbourPosX, neighbourPosY].indexX, neighbourNodes[neighbourPosX, neighbourPosY].indexY);
                            }
                        }

                        if (toFace != null)
                        {
                            GameObject spawnedTrap = Instantiate(GetGargoyleTrap(wallFacingDirection), trapPos, Quaternion.identity);
                            spawnedTrap.GetComponent<Trap>().trapType = trapList[UnityEngine.Random.Range(0, trapList.Count)];
                            spawnedTrap.transform.SetParent(toFace);
                            spawnedTrap.name = "[" + pointX + ", " + pointY + "] - Gargoyle Trap";
                        }
                    }
                }
                else if (dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.FloorSpikes)
                {
                    if(Trap.IsSpearTrap(dungeonData.dungeonSettings.trap_type1) || Trap.IsSpearTrap(dungeonData.dungeonSettings.trap_type2))
                    {
                        List<Trap.TrapType> trapList = new List<Trap.TrapType>();
                        if(Trap.IsSpearTrap(dungeonData.dungeonSettings.trap_type1))
                        {
                            trapList.Add(dungeonData.dungeonSettings.trap_type1);
                        }

                        if (Trap.IsSpearTrap(dungeonData.dungeonSettings.trap_type2))
                        {
                            trapList.Add(dungeonData.dungeonSettings.trap_type2);
                        }
                        // Spear traps stay on their own cell and join that cell's zone.
                        GameObject spawnedTrap = Instantiate(GetSpearTrap(), trapPos, Quaternion.identity);
                        spawnedTrap.GetComponent<Trap>().trapType = trapList[UnityEngine.Random.Range(0, trapList.Count)];
                        spawnedTrap.transform.parent = zoneDungeonRootObjs[dungeonNodes[pointX, pointY].zoneId].transform;
                        spawnedTrap.name = "[" + pointX + ", " + pointY + "] - Spear Trap";
                    }
                }
            }
        }
    }

    /// <summary>
    /// Places a torch on each wall cell with a Torch feature, all from the set in
    /// currentTorchIndex, so this must run after BuildDungeon picks that index. Cells whose facing
    /// side cannot be found are skipped without a log. The torch joins the feature's associated
    /// zone, so featureAssociatedZoneId must be a valid zone index here, even though
    /// WallFacingDirection accepts -1.
    /// </summary>
    void BuildTorches(DungeonData dungeonData)
    {
        int torchIndex = currentTorchIndex;
        for (int pointX = 0; pointX < dungeonData.dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonData.dungeonNodes.GetLength(1); pointY++)
            {
                if (dungeonData.dungeonNodes[pointX, pointY].nodeType == DungeonNode.NodeType.Wall &&
                    dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.Torch)
                {
                    Direction facingDir = WallFacingDirection(pointX, pointY, dungeonData.dungeonNodes, dungeonData.dungeonNodes[pointX, pointY].featureAssociatedZoneId);
                    if(facingDir == Direction.Null)
                    {
                        continue;
                    }
                    Vector3 torchPos = Vector3.zero;

                    // For North, East and West, the torch goes on the open neighbour cell in that
                    // direction. A South-facing torch stays on the wall cell itself, the same rule
                    // the gargoyle traps use.
                    if (facingDir != Direction.South)
                    {
                        DungeonNode[,] neighbourNodes = GetNeighbourNodes(pointX, pointY, dungeonData.dungeonNodes);
                        DungeonNode torchPosNode = NeighbourNode(neighbourNodes, facingDir);
                        torchPos = NodePointToWorld(torchPosNode.indexX, torchPosNode.indexY);
                    }
                    else
                    {
                        torchPos = NodePointToWorld(dungeonData.dungeonNodes[pointX, pointY].indexX, dungeonData.dungeonNodes[pointX, pointY].indexY);
                    }
                    GameObject torchObj = Instantiate(GetTorch(facingDir, torchIndex), torchPos, Quaternion.identity);
                    torchObj.name = "[" + pointX + ", " + pointY + "] - Torch " + facingDir.ToString();
                    torchObj.transform.SetParent(zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].featureAssociatedZoneId].transform);
                }
            }
        }
    }

    /// <summary>
    /// Each Chest feature gets a chest 2 units above its node's world point, parented to the node's
    /// zone. Chests that hold the witches eye come from BuildWitchesEyeQuest instead.
    /// </summary>
    void BuildChests(DungeonData dungeonData)
    {
        for (int pointX = 0; pointX < dungeonData.dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonData.dungeonNodes.GetLength(1); pointY++)
            {
                if (dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.Chest)
                {
                    Vector3 chestPos = NodePointToWorld(dungeonData.dungeonNodes[pointX, pointY].indexX, dungeonData.dungeonNodes[pointX, pointY].indexY);
                    chestPos += new Vector3(0f, 2f, 0f);
                    GameObject chestObj = Instantiate(GetChest(), chestPos, Quaternion.identity);
                    chestObj.transform.parent = zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].zoneId].transform;
                }
            }
        }
    }

    /// <summary>
    /// Places a breakable on each Breakable node at its feature offset, with a random type of 0 or
    /// 1.
    /// </summary>
    void BuildBreakables(DungeonData dungeonData)
    {
        for (int pointX = 0; pointX < dungeonData.dungeonNodes.GetLength(0); pointX++)
        {
            for (int pointY = 0; pointY < dungeonData.dungeonNodes.GetLength(1); pointY++)
            {
                if (dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType == DungeonNode.NodeFeatureType.Breakable)
                {
                    // Clears the feature on the shared DungeonData before placing, so the node
                    // then reads as featureless. Building the same data again places no
                    // breakables, and NodeAvailable and RandomAvailableNode treat floor nodes
                    // cleared this way as free.
                    dungeonData.dungeonNodes[pointX, pointY].nodeFeatureType = DungeonNode.NodeFeatureType.Null;
                    Vector3 breakablePos = NodePointToWorld(dungeonData.dungeonNodes[pointX, pointY].indexX, dungeonData.dungeonNodes[pointX, pointY].indexY);
                    breakablePos += new Vector3(dungeonData.dungeonNodes[pointX, pointY].featureOffsetPosition.x, dungeonData.dungeonNodes[pointX, pointY].featureOffsetPosition.y, 0f);
                    GameObject breakableObj = Instantiate(GetBreakable(), breakablePos, Quaternion.identity);
                    breakableObj.transform.parent = zoneDungeonRootObjs[dungeonData.dungeonNodes[pointX, pointY].zoneId].transform;
                    int randomBreakable = UnityEngine.Random.Range(0, 2);
                    breakableObj.GetComponent<Breakable>().SetBreakbleType((Breakable.BreakableType)randomBreakable);
                }
            }
        }
    }

    /// <summary>
    /// A single-zone dungeon gets one light from slot 3 over its centre. Otherwise each team spawn
    /// zone gets a light 12 units above its bounding-box centre. The slot is the team enum value
    /// when game data lists a team for that spawn index, and the spawn index itself otherwise.
    /// Example: with no game data and two spawn zones, slots 0 and 1 are used.
    /// </summary>
    void BuildZoneLights(DungeonData dungeonData)
    {
        if (dungeonData.dungeonZones.Length == 1)
        {
            Vector3 lightingPos = GetZoneCenterPosition(dungeonData.dungeonZones[0].nodes);
            lightingPos += new Vector3(0f, 12f, 0f);
            GameObject zoneLightObj = Instantiate(GetZoneLight(3), lightingPos, Quaternion.identity);
            zoneLightObj.name = "Zone Light";
            zoneLightObj.transform.parent = zoneDungeonRootObjs[0].transform;
        }
        else
        {
            for (int i = 0; i < dungeonData.teamSpawnZoneId.Length; i++)
            {
                Vector3 lightingPos = GetZoneCenterPosition(dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[i]].nodes);
                lightingPos += new Vector3(0f, 12f, 0f);

                int zoneId = i;

                Team[] teams = new Team[0];

                if(ApplicationData.CurrentGameData != null)
                {
                    teams = ApplicationData.CurrentGameData.CurrentTeams();
                }

                if ((teams.Length > 0) && (i < teams.Length))
                {
                    zoneId = (int)teams[i];
                }
                
                GameObject zoneLightObj = Instantiate(GetZoneLight(zoneId), lightingPos, Quaternion.identity);
                zoneLightObj.name = "Zone Light " + i;
                zoneLightObj.transform.parent = zoneDungeonRootObjs[dungeonData.teamSpawnZoneId[i]].transform;
            }
        }
    }

    /// <summary>
    /// Hides each non-team zone root together with everything parented to it. Team zones and the
    /// Doors and EmptyTiles roots stay active.
    /// </summary>
    void CloseDungeonZones(DungeonData dungeonData)
    {
        for(int i = 0;i < dungeonData.dungeonZones.Length;i++)
        {
            if(!dungeonData.IsZoneIdTeamZone(i))
            {
                zoneDungeonRootObjs[i].SetActive(false);
            }
        }
    }

    /// <summary>
    /// Prepares AISpawnController with the data, then spawns AI for each non-team zone with the
    /// given team id. Each AI is parented under its zone root, so deactivating or activating a zone
    /// also hides or shows its AI. AISpawnController.instance must be set, since Initiate is called
    /// on it first.
    /// </summary>
    public void SpawnDungeonAI(DungeonData dungeonData, int teamId)
    {
        AISpawnController.instance.Initiate(dungeonData);
        for (int i = 0; i < dungeonData.dungeonZones.Length; i++)
        {

            if (!dungeonData.IsZoneIdTeamZone(i))
            {
                if (AISpawnController.instance != null)
                {
                    GameObject[] aiObjs = AISpawnController.instance.SpawnDungeonAI(teamId, dungeonData.dungeonZones[i]);

                    for (int j = 0; j < aiObjs.Length; j++)
                    {
                        aiObjs[j].transform.SetParent(zoneDungeonRootObjs[i].transform);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Maps grid coordinates to world space at 24 units per step, with y offset so the grid lies
    /// below the origin. Example: node (3, 2) gives (72, -168, 0), and y runs from -216 at row 0 to
    /// -24 at row 8. Float inputs allow the half-cell centres from GetZoneCenterPosition. z is
    /// always 0, and callers set their own depth.
    /// </summary>
    Vector3 NodePointToWorld(float x, float y)
    {
        return new Vector3(x * 24f, -(216f - y * 24f), 0f);
    }

    /// <summary>
    /// Bounds are fixed at 21 columns by 9 rows, whatever array is passed to GetNeighbourNodes, so
    /// the grid is expected to be 21×9.
    /// </summary>
    bool IsPointInDungeon(int x, int y)
    {
        return (x >= 0 && x <= 20) && (y >= 0 && y <= 8);
    }

    /// <summary>
    /// Returns a 3×3 window where [1,1] is the cell itself and [1+dx, 1+dy] holds the neighbour at
    /// offset (dx, dy). Cells outside the fixed bounds are null. Example: for cell (0, 4), the
    /// whole first column [0, *] is null.
    /// </summary>
    DungeonNode[,] GetNeighbourNodes(int xPoint, int yPoint, DungeonNode[,] curNodes)
    {
        DungeonNode[,] neighbourNodes = new DungeonNode[3, 3];

        for (int x = -1; x <= 1; x++)
        {
            for (int y = -1; y <= 1; y++)
            {
                int neighbourNodePosX = 1 + x;
                int neighbourNodePosY = 1 + y;
                if (IsPointInDungeon(xPoint + x, yPoint + y))
                {
                    neighbourNodes[neighbourNodePosX, neighbourNodePosY] = curNodes[xPoint + x, yPoint + y];
                }
                else
                {
                    neighbourNodes[neighbourNodePosX, neighbourNodePosY] = null;
                }
            }
        }

        return neighbourNodes;
    }

    /// <summary>
    /// Converts the direction to an offset through DirectionHelper.DirectionToPoint and reads that
    /// window slot. Null means the neighbour is off the grid.
    /// </summary>
    DungeonNode NeighbourNode(DungeonNode[,] neighbourNodes, Direction direction)
    {
        return neighbourNodes[(int)(1f + DirectionHelper.DirectionToPoint(direction).x), (int)(1f + DirectionHelper.DirectionToPoint(direction).y)];
    }

    /// <summary>
    /// Off-grid neighbours count as Empty and as no other type, so grid edges behave like empty
    /// space in BuildTiles. Example: for a cell whose south neighbour is off the grid, a south test
    /// for Empty returns true and a south test for Wall returns false.
    /// </summary>
    bool IsNeighbourNodeType(DungeonNode[,] neighbourNodes, Direction direction, DungeonNode.NodeType nodeType)
    {
        DungeonNode node = neighbourNodes[(int)(1f + DirectionHelper.DirectionToPoint(direction).x), (int)(1f + DirectionHelper.DirectionToPoint(direction).y)];
        if(node == null && nodeType == DungeonNode.NodeType.Empty)
        {
            return true;
        }
        else if (node == null)
        {
            return false;
        }

        return (node.nodeType == nodeType);
    }

    /// <summary>
    /// True when the zone has at least one Floor node with no feature, using the same test as
    /// RandomAvailableNode.
    /// </summary>
    bool NodeAvailable(DungeonZone _zone)
    {
        for (int i = 0; i < _zone.nodes.Length; i++)
        {
            if (_zone.nodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.Null && _zone.nodes[i].nodeType == DungeonNode.NodeType.Floor)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Collects the indices of featureless floor nodes and returns one at random, or null when
    /// there are none.
    /// </summary>
    DungeonNode RandomAvailableNode(DungeonZone _zone)
    {
        List<int> availableNodes = new List<int>();
        for (int i = 0; i < _zone.nodes.Length; i++)
        {
            if(_zone.nodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.Null && _zone.nodes[i].nodeType == DungeonNode.NodeType.Floor)
            {
                availableNodes.Add(i);
            }
        }

        if(availableNodes.Count > 0)
        {
            int randomIndex = UnityEngine.Random.Range(0, availableNodes.Count);
            return _zone.nodes[availableNodes[randomIndex]];
        }

        return null;
    }

    /// <summary>
    /// Returns the first of North, East, South and West whose neighbour is on the grid, is not a
    /// wall and is in the given zone. A zoneId of -1 means the cell's own zone, and Direction.Null
    /// means no side qualifies. Example: a wall with zone-2 floor both east and south, asked for
    /// zone 2, returns East.
    /// </summary>
    Direction WallFacingDirection(int pointX, int pointY, DungeonNode[,] currentDungeonNodes, int zoneId = -1)
    {
        int currentZoneId = zoneId;
        if(zoneId == -1)
        {
            currentZoneId = currentDungeonNodes[pointX, pointY].zoneId;
        }

        DungeonNode[,] neighbourNodes = GetNeighbourNodes(pointX, pointY, currentDungeonNodes);

        if (NeighbourNode(neighbourNodes, Direction.North) != null &&
            NeighbourNode(neighbourNodes, Direction.North).nodeType != DungeonNode.NodeType.Wall &&
            NeighbourNode(neighbourNodes, Direction.North).zoneId == currentZoneId)
        {
            return Direction.North;
        }
        else if (NeighbourNode(neighbourNodes, Direction.East) != null &&
            NeighbourNode(neighbourNodes, Direction.East).nodeType != DungeonNode.NodeType.Wall &&
            NeighbourNode(neighbourNodes, Direction.East).zoneId == currentZoneId)
        {
            return Direction.East;
        }
        else if (NeighbourNode(neighbourNodes, Direction.South) != null &&
            NeighbourNode(neighbourNodes, Direction.South).nodeType != DungeonNode.NodeType.Wall &&
            NeighbourNode(neighbourNodes, Direction.South).zoneId == currentZoneId)
        {
            return Direction.South;
        }
        else if (NeighbourNode(neighbourNodes, Direction.West) != null &&
            NeighbourNode(neighbourNodes, Direction.West).nodeType != DungeonNode.NodeType.Wall &&
            NeighbourNode(neighbourNodes, Direction.West).zoneId == currentZoneId)
        {
            return Direction.West;
        }

        return Direction.Null;
    }

    /// <summary>
    /// Takes the centre of the zone's bounding box in grid space and converts it, so the result can
    /// fall on a half cell. The array must hold at least one node. Example: nodes spanning x 1..4
    /// and y 0..3 give (2.5, 1.5), which maps to world (60, -180, 0).
    /// </summary>
    Vector3 GetZoneCenterPosition(DungeonNode[] zoneNodes)
    {
        int minX, maxX, minY, maxY;
        minX = maxX = zoneNodes[0].indexX;
        minY = maxY = zoneNodes[0].indexY;

        for (int i = 1; i < zoneNodes.Length; i++)
        {
            minX = (zoneNodes[i].indexX < minX) ? zoneNodes[i].indexX : minX;
            maxX = (zoneNodes[i].indexX > maxX) ? zoneNodes[i].indexX : maxX;
            minY = (zoneNodes[i].indexY < minY) ? zoneNodes[i].indexY : minY;
            maxY = (zoneNodes[i].indexY > maxY) ? zoneNodes[i].indexY : maxY;
        }

        float centerX = minX + ((maxX - minX) * 0.5f);
        float centerY = minY + ((maxY - minY) * 0.5f);

        return NodePointToWorld(centerX, centerY);
    }
}
