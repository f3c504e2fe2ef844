using UnityEngine;

/// <summary>
/// A closed door between two zones, opened by a hero with A. Opening shows both zones, marks them
/// active and makes the doorway walkable for the pathfinding grid; the door itself is then hidden.
/// </summary>
public class Door : InteractiveObject
{
    [HideInInspector]
    public bool doorOpen;

    private DungeonNode doorNode;
    private GameObject[] zoneRootObjs;
    private int[] zoneIds;

    public void Initiate(DungeonNode _doorNode, GameObject[] _zoneRootObjs, int[] _zoneIds)
    {
        doorNode = _doorNode;
        zoneRootObjs = _zoneRootObjs;
        zoneIds = _zoneIds;
    }

    public override void Interact(PlayerHero playerHero)
    {
        OpenDoor();
    }

    public void OpenDoor()
    {
        if (doorOpen)
        {
            return;
        }
        doorOpen = true;

        // Every hero in range loses the prompt before the door goes.
        PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
        for (int i = 0; i < playerHeroes.Length; i++)
        {
            if (playerHeroes[i] != null)
            {
                OnPlayerExit(playerHeroes[i]);
            }
        }

        DungeonData dungeonData = DungeonEnvironmentBuilder.instance.dungeonData;
        for (int i = 0; i < zoneIds.Length; i++)
        {
            // A zone root that turns on shows its own closed doors through DoorActive.
            zoneRootObjs[i].SetActive(true);
            dungeonData.dungeonZones[zoneIds[i]].zoneActive = true;
        }

        DungeonAstarController.instance.SetDoorWalkable(doorNode.indexX, doorNode.indexY);

        gameObject.SetActive(false);
    }
}
