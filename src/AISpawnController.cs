/*
 * Spawns enemies into a dungeon. Initiate supplies the DungeonData and game mode, then Update
 * counts a mode-dependent timer down and places portals on free floor nodes when it expires. A
 * node is claimed by setting its nodeFeatureType to AISpawnPoint and freed when its portal calls
 * PortalClose, so NodeAvailable and RandomAvailableNode skip nodes that hold a portal. Other
 * methods spawn monsters directly, and debug builds add keys to kill, spawn or remove monsters and
 * to pause portal spawning.
 */
using UnityEngine;
using System.Collections.Generic;

public class AISpawnController : MonoBehaviour
{
    /// <summary>
    /// Team id for portals in tournament and gauntlet modes; other modes pass -1 to CreatePortal.
    /// </summary>
    public const int DungeonAiTeamId = 100;

    /// <summary>
    /// Set in Awake; Initiate must still run before Update spawns anything.
    /// </summary>
    public static AISpawnController instance;

    public GameObject portalPrefab;

    private float portalTimer;

    private GameMode.ModeType gameMode;
    private DungeonData dungeonData;

    /// <summary>
    /// Inspector switches matching the F6, F5, F7 and F8 keys in debug builds; the one-shot flags
    /// are cleared as soon as Update acts on them, while stopPortalSpawns stays until toggled.
    /// </summary>
    public bool killAll = false;
    public bool stopPortalSpawns = false;
    public bool spawnMonster = false;
    public bool removeMonsters = false;

    private List<Portal> activePortals = new List<Portal>();
    /// <summary>
    /// Gives the first tournament wait the longer 45–50 second range; SetPortalTimer clears it on
    /// first use.
    /// </summary>
    private bool firstSpawn = true;

    /// <summary>
    /// Update returns early while dungeonData is null, so portals start only after this call.
    /// Without game data the mode is Null, which gives the 10–15 second timer and -1 team portals.
    /// </summary>
    public void Initiate(DungeonData _data)
    {
        dungeonData = _data;
        if (ApplicationData.CurrentGameData != null)
        {
            gameMode = ApplicationData.CurrentGameData.CurrentGameMode;
        }
        else
        {
            gameMode = GameMode.ModeType.Null;
        }
        SetPortalTimer();
    }

    void Awake()
    {
        instance = this;
    }

    void Update()
    {
        if (Debug.isDebugBuild)
        {
            if (killAll || Input.GetKeyDown(KeyCode.F6))
            {
                killAll = false;
                KillAllSpawnedAI();
                CombatTextController.instance.DebugText("Kill All");
            }
            if (spawnMonster || Input.GetKeyDown(KeyCode.F7))
            {
                spawnMonster = false;
                SpawnAIWithoutPortal();
                CombatTextController.instance.DebugText("Spawned Monster");
            }
            if (removeMonsters || Input.GetKeyDown(KeyCode.F8))
            {
                removeMonsters = false;
                RemoveAllSpawnedAI();
                CombatTextController.instance.DebugText("Removed All Monsters");
            }
            if (Input.GetKeyDown(KeyCode.F5))
            {
                stopPortalSpawns = !stopPortalSpawns;
                CombatTextController.instance.DebugText("Stop Portals: " + stopPortalSpawns);
            }
        }

        // Stopping portals freezes the timer at its remaining value until the flag is cleared.
        if (stopPortalSpawns)
            return;

        // If a tournament or gauntlet controller exists, its state must be Game, so nothing spawns
        // during setup, countdown or game over; with neither, dungeon data alone is enough.
        if (TournamentController.instance != null)
        {
            if (dungeonData == null || TournamentController.instance.gameState != TournamentController.GameState.Game)
                return;
        }
        else if (GauntletController.instance != null)
        {
            if (dungeonData == null || GauntletController.instance.gameState != GauntletController.GameState.Game)
                return;
        }
        else if (dungeonData == null)
        {
            return;
        }

        portalTimer -= Time.deltaTime;

        // The timer is reset before spawning, so each expiry spawns one batch.
        if (portalTimer <= 0)
        {
            SetPortalTimer();
            SpawnPortals();
        }
    }

    /// <summary>
    /// Float Random.Range includes both ends, so gauntlet waits fall between 90 and 91 seconds.
    /// </summary>
    void SetPortalTimer()
    {
        if (gameMode == GameMode.ModeType.Tournament)
        {
            if (firstSpawn)
            {
                firstSpawn = false;
                portalTimer = Random.Range(45f, 50f);
            }
            else
            {
                portalTimer = Random.Range(30f, 45f);
            }
        }
        else if (gameMode == GameMode.ModeType.Gauntlet)
        {
            portalTimer = Random.Range(90f, 91f);
        }
        else
        {
            portalTimer = Random.Range(10f, 15f); 
        }
    }

    void SpawnPortals()
    {
        CreateStandardPortals();
    }

    /// <summary>
    /// Spawns monsters on distinct free floor nodes of one zone. The gauntlet count is 2–4 (the int
    /// Random.Range excludes its upper bound) plus the player count. Other modes with game data get
    /// 2–4, and without game data 2–3. The count is then capped by zone size: a 10-node passage
    /// allows (int)2.5 = 2, and any other 10-node zone allows 5.
    /// </summary>
    public GameObject[] SpawnDungeonAI(int _teamId, DungeonZone _dungeonZone)
    {
        //determine spawn count
        int _spawnCount = 0;
        if(ApplicationData.CurrentGameData != null)
        {
            if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
            {
                _spawnCount = Random.Range(2, 5);
                _spawnCount += ApplicationData.CurrentGameData.PlayerGameData.Length;
            }
            else
            {
                _spawnCount = Random.Range(2, 5);
            }
        }
        else
        {
            _spawnCount = Random.Range(2, 4);
        }

        if (_dungeonZone.zoneType == DungeonZone.ZoneType.Passage)
        {
            _spawnCount = Mathf.Clamp(_spawnCount, 0, (int)(_dungeonZone.nodes.Length * 0.25f));
        }
        else
        {
            _spawnCount = Mathf.Clamp(_spawnCount, 0, (int)(_dungeonZone.nodes.Length * 0.5f));
        }
       
        //spawn depending on count
        List<GameObject> spawnedAIList = new List<GameObject>();
        List<DungeonNode> featuredNodes = new List<DungeonNode>();

        // Each chosen node is marked so later picks in this loop avoid it; once no free floor node
        // is left, the remaining iterations spawn nothing.
        for (int i = 0; i < _spawnCount; i++)
        {
            if (NodeAvailable(_dungeonZone))
            {
                DungeonNode dungeonNode = RandomAvailableNode(_dungeonZone);
                dungeonNode.nodeFeatureType = DungeonNode.NodeFeatureType.AISpawnPoint;
                spawnedAIList.Add(SpawnAI(dungeonNode.WorldPosition, _teamId));
                featuredNodes.Add(dungeonNode);
            }
        }
        //reset featured nodes
        for (int i = 0; i < featuredNodes.Count; i++)
        {
            // These spawns hold no portal, so their marks are cleared here or nothing would free
            // the nodes.
            featuredNodes[i].nodeFeatureType = DungeonNode.NodeFeatureType.Null;
        }

        return spawnedAIList.ToArray();
    }

    /// <summary>
    /// Gauntlet mode puts a portal on every node of zone 0, each spawning 10000 monsters every 2–5
    /// seconds, without checking node type or marks. Other modes place 2 or 3 portals outside team
    /// zones.
    /// </summary>
    public void CreateStandardPortals()
    {
        if(gameMode == GameMode.ModeType.Gauntlet)
        {
            for (int i = 0; i < dungeonData.dungeonZones[0].nodes.Length; i++)
            {
                  CreatePortal(dungeonData.dungeonZones[0].nodes[i], DungeonAiTeamId, new Vector2(2, 5), 10000);
            }
        }
        else
        {
            CreateRandomPortal(false, Random.Range(2,4));
        }
    }

    /// <summary>
    /// Candidate zones are rebuilt each round, because the node marked in the previous round may
    /// have taken a zone's last free floor node. Team zones qualify only when allowTeamZones is
    /// true, and inactive zones never do.
    /// </summary>
    private void CreateRandomPortal(bool allowTeamZones, int portalCount = 1)
    {
        for (int j = 0; j < portalCount; j++)
        {
            //randomly select a zone
            List<int> zoneIndexs = new List<int>();
            int activeZoneCount = 0;
            for (int i = 0; i < dungeonData.dungeonZones.Length; i++)
            {
                if (dungeonData.IsZoneIdTeamZone(i) && allowTeamZones || !dungeonData.IsZoneIdTeamZone(i))
                {
                    if (dungeonData.dungeonZones[i].zoneActive)
                    {
                        activeZoneCount++;
                        if (NodeAvailable(dungeonData.dungeonZones[i]))
                        {
                            zoneIndexs.Add(i);
                        }
                    }
                }
            }

            // A round with no candidate zone is skipped, so fewer than portalCount portals may
            // appear.
            if (zoneIndexs.Count == 0)
                continue;

            int randomZone = Random.Range(0, zoneIndexs.Count);


            //random node
            DungeonNode newNode = RandomAvailableNode(dungeonData.dungeonZones[zoneIndexs[randomZone]]);
            // Marked so later rounds in this call pick other nodes. Marks stay until PortalClose
            // frees the node.
            newNode.nodeFeatureType = DungeonNode.NodeFeatureType.AISpawnPoint;

            //create portal

            if(gameMode == GameMode.ModeType.Tournament || gameMode == GameMode.ModeType.TournamentRookie)
            {
                // A count of 0 lets CreatePortal derive it from the player count, and a zero timer
                // range becomes 1–2 seconds; gauntlet portals below spawn 10.
                CreatePortal(newNode, DungeonAiTeamId, Vector2.zero, 0);
            }
            else if(gameMode == GameMode.ModeType.Gauntlet)
            {
                CreatePortal(newNode, DungeonAiTeamId, Vector2.zero, 10);
            }
            else
            {
                CreatePortal(newNode, -1, Vector2.zero, 0);
            }
        }
    }

    /// <summary>
    /// Puts a portal spawning 10000 monsters every 2–5 seconds on every node of every team zone,
    /// without checking node type or marks.
    /// </summary>
    public void CreateSuddenDeathPortals()
    {
        for (int i = 0; i < dungeonData.dungeonZones.Length; i++)
        {
            if (dungeonData.IsZoneIdTeamZone(i))
            {
                for (int j = 0; j < dungeonData.dungeonZones[i].nodes.Length; j++)
                {
                    CreatePortal(dungeonData.dungeonZones[i].nodes[j], DungeonAiTeamId, new Vector2(2, 5), 10000);
                }
            }
        }
    }

    /// <summary>
    /// Zero arguments act as defaults. A count of 0 becomes Random.Range(1, playerCount), for
    /// example 1 or 2 with three players, and a zero timer range becomes 1–2. The node's grid
    /// indices go to the portal so PortalClose can clear the mark.
    /// </summary>
    private void CreatePortal(DungeonNode _spawnNode, int _spawnId, Vector2 _spawnTimerRange, int _spawnCount = 0)
    {
        int playerCount = 1;
        if(ApplicationData.CurrentGameData != null && ApplicationData.CurrentGameData.PlayerGameData != null)
        {
            playerCount = ApplicationData.CurrentGameData.PlayerGameData.Length;
        }

        int monstersSpawned = _spawnCount == 0 ? Random.Range(1, playerCount) : _spawnCount;
        Vector2 timers = _spawnTimerRange == Vector2.zero ? new Vector2(1, 2) : _spawnTimerRange;
        _spawnNode.nodeFeatureType = DungeonNode.NodeFeatureType.AISpawnPoint;
        GameObject newPortalObj = Instantiate(portalPrefab, _spawnNode.WorldPosition, Quaternion.identity);
        newPortalObj.transform.SetParent(DungeonEnvironmentBuilder.instance.currentDungeonRootObj.transform);
        Portal newPortal = newPortalObj.GetComponent<Portal>();
        newPortal.Initiate(monstersSpawned, timers,new Vector2(_spawnNode.indexX, _spawnNode.indexY), _spawnId);
        activePortals.Add(newPortal);
    }

    /// <summary>
    /// Portals already destroyed compare equal to null under Unity's object comparison and are
    /// skipped.
    /// </summary>
    public void RemoveActivePortals()
    {
        for (int i = 0; i < activePortals.Count; i++)
        {
            if(activePortals[i] != null)
            {
                Destroy(activePortals[i].transform.gameObject);
            }
        }
    }

    /// <summary>
    /// A node is free when it is a floor node with no feature; this stops at the first match.
    /// </summary>
    bool NodeAvailable(DungeonZone _zone)
    {
        for (int i = 0; i < _zone.nodes.Length; i++)
        {
            if(_zone.nodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.Null && _zone.nodes[i].nodeType == DungeonNode.NodeType.Floor)
            {
                return true;
            }
        }
        return false;
    }

    DungeonNode RandomAvailableNode(DungeonZone _zone)
    {
        List<int> availableNodes = new List<int>();
        for (int i = 0; i < _zone.nodes.Length; i++)
        {
            if (_zone.nodes[i].nodeFeatureType == DungeonNode.NodeFeatureType.Null && _zone.nodes[i].nodeType == DungeonNode.NodeType.Floor)
            {
                availableNodes.Add(i);
            }
        }
        if(availableNodes.Count > 0)
        {
            int ran = Random.Range(0, availableNodes.Count);
            return _zone.nodes[availableNodes[ran]];
        }
        return null;
    }

    /// <summary>
    /// Debug spawn of a random atlas monster in a random active non-team zone; the node is not
    /// marked and no team id is set.
    /// </summary>
    public void SpawnAIWithoutPortal()
    {
        //randomly select a zone
        List<int> zoneIndexs = new List<int>();

        for (int i = 0; i < dungeonData.dungeonZones.Length; i++)
        {
            if (!dungeonData.IsZoneIdTeamZone(i) && dungeonData.dungeonZones[i].zoneActive && NodeAvailable(dungeonData.dungeonZones[i]))
            {
                zoneIndexs.Add(i);
            }
        }
        if(zoneIndexs.Count == 0)
        {
            return;
        }

        int randomZone = Random.Range(0, zoneIndexs.Count);

        //random node
        DungeonNode newNode = RandomAvailableNode(dungeonData.dungeonZones[zoneIndexs[randomZone]]);
        SpawnAI(newNode.WorldPosition);
    }
    public GameObject SpawnAI(Vector3 _position)
    {
        int ran = Random.Range(0, GameCharacterAtlas.instance.monsterPrefabs.Length);
        GameObject obj = GameCharacterAtlas.instance.GetMonsterObject(GameCharacterAtlas.instance.monsterPrefabs[ran].monsterType);
        obj.transform.position = _position;
        return obj;
    }

    public GameObject SpawnAI(Vector3 _position, int _teamId)
    {
        GameObject spawnedObj = null;
        // The int range excludes 3, so ran is 1 or 2, picking monster1 or monster2 with equal
        // odds.
        int ran = Random.Range(1, 3);
        if(ran == 1)
        {
            spawnedObj = GameCharacterAtlas.instance.GetMonsterObject(dungeonData.monster1);
        }
        else
        {
            spawnedObj = GameCharacterAtlas.instance.GetMonsterObject(dungeonData.monster2);
        }
        
        spawnedObj.transform.position = _position;
        spawnedObj.GetComponent<GameCharacter>().TeamId = _teamId;
        return spawnedObj;
    }

    public GameObject GauntletSpawnAI(Vector3 _position, int _teamId)
    {
        GameObject spawnedObj = SpawnAI(_position, _teamId);
        spawnedObj.GetComponent<AIBase>().dropItems = false;
        return spawnedObj;
    }

    public void SpawnMonster(Monster.MonsterType monsterType, Vector3 _position, int _teamId)
    {
        GameObject obj = GameCharacterAtlas.instance.GetMonsterObject(monsterType);
        obj.transform.position = _position;
        obj.GetComponent<GameCharacter>().TeamId = _teamId;
    }

    /// <summary>
    /// The stored indices are whole numbers, so the casts recover them exactly; clearing the mark
    /// returns the node to the free pool.
    /// </summary>
    public void PortalClose(Vector2 _nodeIndex, Portal _portal)
    {
        int x = (int)_nodeIndex.x;
        int y = (int)_nodeIndex.y;

        dungeonData.dungeonNodes[x,y].nodeFeatureType = DungeonNode.NodeFeatureType.Null;
        if (activePortals.Contains(_portal))
        {
            activePortals.Remove(_portal);
        }
    }

    /// <summary>
    /// Monsters under an inactive parent are only deactivated; the others die through OnDead with
    /// drops turned off, so a debug kill gives no loot.
    /// </summary>
    public void KillAllSpawnedAI()
    {
        var monsterAI = GameCharacterAtlas.instance.GetActiveMonsters();

        for (int i = 0; i < monsterAI.Length; i++)
        {
            if(monsterAI[i] != null)
            {
                if(monsterAI[i].transform.parent != null && !monsterAI[i].transform.parent.gameObject.activeSelf)
                {
                    monsterAI[i].SetActive(false);

                 
                }
                else
                {
                    var monsterAIBase = monsterAI[i].GetComponent<AIBase>();
                    monsterAIBase.dropItems = false;
                    monsterAIBase.OnDead(null);
                }
                
            }
        }
    }

    /// <summary>
    /// Destroys the objects outright, with no death handling or drops.
    /// </summary>
    public void RemoveAllSpawnedAI()
    {
        var monsterAI = GameCharacterAtlas.instance.GetActiveMonsters();
        for (int i = 0; i < monsterAI.Length; i++)
        {
            if (monsterAI[i] != null)
            {
                Destroy(monsterAI[i]);
            }
        }
    }
}
