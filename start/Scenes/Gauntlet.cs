// The "Gauntlet" scene builder: one dungeon level of a gauntlet run (GauntletController.SetUpGame builds it on Start).
using UnityEngine;

public static partial class Scenes
{
    // Inspector data of the boss room: dungeon nodes (x, y) of the Goblin King, the exit portal, four minion spawns and four gates.
    static readonly (int x, int y)[] BossRoomNodes = { (10, 5), (10, 7), (5, 7), (15, 7), (5, 1), (15, 1), (5, 8), (15, 8), (5, 0), (15, 0) };
    const float BossPortalSize = 20f;

    static void BuildGauntlet()
    {
        GauntletController gauntlet = Build.Add<GauntletController>(Build.Obj("GauntletController"));
        gauntlet.gauntletMusicPrefab = GauntletMusicPrefab();
        gauntlet.goblinKingBossRoomPrefab = GoblinKingBossRoom();
        AddGameSceneParts();
        PauseController pause = AddPause(gauntlet.EjectPlayer);
        gauntlet.gameOverPanelObj = GauntletGameOverPanel(gauntlet, pause);
        gauntlet.victoryPanelObj = GauntletVictoryPanel();
        AddFade();
    }

    // Instantiated by GauntletController on level 1 and kept across the run's Gauntlet scenes.
    static GameObject GauntletMusicPrefab()
    {
        GameObject go = Build.Prefab("GauntletMusic");
        go.AddComponent<AudioSource>();
        Build.Add<GauntletMusic>(go);
        return go;
    }

    // Inactive until a wipe: the run's time and A retry, X back to the load-out, Y quit.
    static GameObject GauntletGameOverPanel(GauntletController gauntlet, PauseController pause)
    {
        GameObject go = Build.Obj("GameOver", Canvas().transform);
        go.AddComponent<RectTransform>();
        go.SetActive(false);
        GauntletGameOverInterface panel = Build.Add<GauntletGameOverInterface>(go);
        panel.gameTimeText = Build.Text("Time", go.transform);
        string[] items = { "Retry", "Load-out", "Quit" };
        panel.cursorItems = new GameObject[items.Length];
        for (int i = 0; i < items.Length; i++)
            panel.cursorItems[i] = Build.Text(items[i], go.transform, items[i]).gameObject;
        panel.interfaceObjs = new GameObject[0];
        panel.interfaceEvents = new[] { Build.Event(gauntlet.RetryGauntlet), Build.Event(gauntlet.BackToGameLoadOut), Build.Event(pause.ExitGame) };
        return go;
    }

    // Inactive until the boss falls: the new-record panel, or the run's and the best time.
    static GameObject GauntletVictoryPanel()
    {
        GameObject go = Build.Obj("Victory", Canvas().transform);
        go.AddComponent<RectTransform>();
        go.SetActive(false);
        GauntletVictoryInterface panel = Build.Add<GauntletVictoryInterface>(go);
        panel.newTimeObj = Build.Obj("NewRecord", go.transform);
        panel.newTimeText = Build.Text("Time", panel.newTimeObj.transform);
        panel.oldTimeObj = Build.Obj("Times", go.transform);
        panel.oldTimeText = Build.Text("Time", panel.oldTimeObj.transform);
        panel.bestTimeText = Build.Text("Best", panel.oldTimeObj.transform);
        panel.interfaceObjs = new GameObject[0];
        return go;
    }

    // Section 4's room: RoomBuilder places the Goblin King, the minion spawns, the gates and the exit portal at their gizmos.
    static GameObject GoblinKingBossRoom()
    {
        GameObject go = Build.Prefab("GoblinKingBossRoom");
        RoomBuilder room = Build.Add<RoomBuilder>(go);
        GameObject spawn = Build.Prefab("GoblinKingAISpawn");
        Build.Add<GoblinKingAISpawn>(spawn);
        GameObject portal = Build.Prefab("DungeonBossPortal");
        Build.Prefab("Portal", portal.transform).AddComponent<SpriteRenderer>();
        BoxCollider2D portalTrigger = portal.AddComponent<BoxCollider2D>();
        portalTrigger.isTrigger = true;
        portalTrigger.size = new Vector2(BossPortalSize, BossPortalSize);
        Build.Add<DungeonBossPortal>(portal).portalObj = portal.transform.GetChild(0).gameObject;
        var objects = new System.Collections.Generic.List<RoomBuilder.RoomObject>
        {
            RoomObject(go, Prefabs.GoblinKing(), BossRoomNodes[0]),
            RoomObject(go, portal, BossRoomNodes[1]),
        };
        for (int i = 0; i < 4; i++)
        {
            objects.Add(RoomObject(go, spawn, BossRoomNodes[2 + i]));
            objects.Add(RoomObject(go, Gates(i < 2 ? "North" : "South"), BossRoomNodes[6 + i]));
        }
        room.roomObjects = objects.ToArray();
        return go;
    }

    static GameObject Gates(string side)
    {
        GameObject go = Build.Prefab(side + "Gates");
        go.AddComponent<SpriteRenderer>();
        go.AddComponent<Animator>();
        Build.Add<GoblinKingGates>(go).animationName = side;
        return go;
    }

    static RoomBuilder.RoomObject RoomObject(GameObject room, GameObject prefab, (int x, int y) node)
    {
        Transform gizmo = Build.Prefab(prefab.name + "Gizmo", room.transform).transform;
        gizmo.position = new Vector3(node.x * 24f - 240f, node.y * 24f - 96f, 0f);
        return new RoomBuilder.RoomObject { prefab = prefab, gizmoTrans = gizmo };
    }
}
