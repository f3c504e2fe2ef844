/*
 * Places player objects at spawn nodes in the dungeon's team spawn zones, and brings them back
 * after a death, a resurrection or a teleport. Each path plays a team-coloured effect first, waits
 * 0.2 seconds, and then does one of two things: it creates the player object through
 * GameCharacterAtlas, or it moves and reactivates the object that already exists. Per-player
 * arrays indexed by playerId hold each object, its PlayerHero and any pending respawn coroutine.
 * The public FirstSpawnPlayers must run before the node-based spawns, because it stores the mode
 * and the dungeon data that they read.
 */
using UnityEngine;



/// <summary>

/// This class takes responsibility for spawning the players at the beginning of all game modes and any respawning that happens during each game mode.

/// It also has some miscellaneous methods that are handy to have in a common space.

/// </summary>

public class PlayerSpawnController : MonoBehaviour

{

    /// <summary>
    /// Set in Awake so other scripts can reach the spawner; if a second instance wakes, it
    /// overwrites this reference.
    /// </summary>
    public static PlayerSpawnController instance;

    public GameObject playerPrefab;

    /// <summary>
    /// Indexed by the integer value of Team, so it needs one effect prefab for each team value in
    /// use.
    /// </summary>
    public GameObject[] playerSpawnEffect;



    /// <summary>
    /// Both are set only by the public FirstSpawnPlayers, and the node-based SpawnEffect and
    /// SpawnPlayer overloads depend on them.
    /// </summary>
    private GameMode.ModeType gameMode;

    private DungeonData dungeonData;

    /// <summary>
    /// Added to a spawn node's world position to get the player's position, 14 units above the
    /// node.
    /// </summary>
    private Vector3 playerPosOffset = new Vector3(0, 14);

    /// <summary>
    /// Shifts effects 5 units down from the position passed to SpawnEffect.
    /// </summary>
    private Vector3 effectPosOFfset = new Vector3(0, -5);

    /// <summary>
    /// These arrays hold up to four players and are indexed by playerId, not by position in
    /// PlayerGameData.
    /// </summary>
    [HideInInspector]

    public GameObject[] currentPlayerObjs = new GameObject[4];

    public PlayerHero[] currentPlayerHeroes = new PlayerHero[4];

    /// <summary>
    /// Keeps the running respawn or resurrection routine for each player, so a new resurrection or
    /// an eject can stop it.
    /// </summary>
    private Coroutine[] respawnCoroutines = new Coroutine[4];



    private void Awake()

    {

        instance = this;

    }



    /// <summary>

    /// Spawn the players in the current mode.

    /// </summary>

    public void FirstSpawnPlayers(DungeonData _dungeonData, GameMode.ModeType modeType, bool fastSpawn = false)

    {

        gameMode = modeType;

        dungeonData = _dungeonData;



        StartCoroutine(FirstSpawnPlayers(fastSpawn));

    }



    private System.Collections.IEnumerator FirstSpawnPlayers(bool fastSpawn)

    {

        // With four players the spawns finish after 1 + 4 × (0.2 + 0.4) = 3.4 seconds, or 1 + 4 ×
        // (0.2 + 0.1) = 2.2 seconds with fastSpawn.
        yield return new WaitForSeconds(1f);



        PrintPlayerData(ApplicationData.CurrentGameData.PlayerGameData);



        for (int i = 0; i < ApplicationData.CurrentGameData.PlayerGameData.Length; i++)

        {

            SpawnEffect(ApplicationData.CurrentGameData.PlayerGameData[i]);

            yield return new WaitForSeconds(0.2f);

            SpawnPlayer(ApplicationData.CurrentGameData.PlayerGameData[i]);



            // The crowd cheers only after the last player appears, and only in Gauntlet levels
            // after the first.
            if (i == ApplicationData.CurrentGameData.PlayerGameData.Length - 1 && ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet && ApplicationData.CurrentGameData.DungeonLevel > 1)

            {

                TournamentAudio.instance.PlayCrowdCheer();

            }



            if (fastSpawn)

                yield return new WaitForSeconds(0.1f);

            else

                yield return new WaitForSeconds(0.4f);

        }

    }



    private void PrintPlayerData(PlayerData[] data)

    {

        for (int i = 0; i < data.Length; i++)

        {

            Debug.Log("Player " + data[i].playerId + ", team: " + data[i].Team.ToString() + ",  teamId: " + data[i].TeamIndexId + " hero: " + data[i].Hero.ToString());

        }

    }



    public void RessurectPlayer(int _playerId)

    {

        // Stopping any pending routine first means a resurrection replaces a queued timed respawn
        // instead of running alongside it.
        if (respawnCoroutines[_playerId] != null)

            StopCoroutine(respawnCoroutines[_playerId]);



        respawnCoroutines[_playerId] = StartCoroutine(RessurectPlayerRoutine(_playerId));

    }



    private System.Collections.IEnumerator RessurectPlayerRoutine(int _playerId)

    {

        // Revives the player where their object currently stands. In Gauntlet it also marks the
        // shared PlayerData alive, which the Gauntlet spawn checks read later.
        PlayerHero playHero = currentPlayerHeroes[_playerId];



        if (gameMode == GameMode.ModeType.Gauntlet)

            ApplicationData.CurrentGameData.PlayerGameData[playHero.playerDataIndex].alive = true;



        SpawnEffect(currentPlayerObjs[_playerId].transform.position, (Team)playHero.TeamId);



        yield return new WaitForSeconds(0.2f);



        SpawnPlayer(currentPlayerObjs[_playerId].transform.position, _playerId);

    }



    /// <summary>

    /// This process take responsibility to respawning the player the playerDefaultRespawnPosition.

    /// </summary>

    public void TimedRespawnPlayer(int _playerId, float _duration)

    {

        // Unlike RessurectPlayer, this overwrites the stored handle without stopping an earlier
        // routine.
        respawnCoroutines[_playerId] = StartCoroutine(TimedRespawnProcess(_playerId, _duration));

    }



    private System.Collections.IEnumerator TimedRespawnProcess(int _playerId, float _duration)

    {

        // Counts the duration down once per physics step; the respawn is skipped if the tournament
        // has left the Game state by then.
        while (_duration > 0)

        {

            _duration -= Time.deltaTime;

            yield return new WaitForFixedUpdate();

        }



        // The stored handle is replaced by the inner routine's handle, so EjectPlayer can still
        // stop it during its 0.2-second effect delay.
        if (TournamentController.instance.gameState == TournamentController.GameState.Game)

            respawnCoroutines[_playerId] = StartCoroutine(RespawnPlayerProcess(_playerId));

    }



    private System.Collections.IEnumerator RespawnPlayerProcess(int _playerId)

    {

        PlayerData playerData = ApplicationData.CurrentGameData.GetPlayerData(_playerId);



        Vector3 spawnPos = RespawnPlayerPosition(playerData);



        SpawnEffect(spawnPos, playerData.Team);



        yield return new WaitForSeconds(0.2f);



        SpawnPlayer(playerData, spawnPos);

    }



    public void TeleportPlayerToSpawn(int _playerId)

    {

        StartCoroutine(TeleportPlayerProcess(_playerId));

    }



    private System.Collections.IEnumerator TeleportPlayerProcess(int _playerId)

    {

        // The hero is found by its playerId field rather than by array position.
        PlayerHero playerHero = null;

        int objIndex = 0;

        for (int i = 0; i < currentPlayerHeroes.Length; i++)

        {

            if (currentPlayerHeroes[i] != null && currentPlayerHeroes[i].playerId == _playerId)

            {

                objIndex = i;

                playerHero = currentPlayerHeroes[i];

                break;

            }

        }



        // A living, visible player first vanishes in a spawn effect, leaves any interactive object
        // they were using, and reappears 0.5 seconds later. A dead or hidden player goes straight
        // to the reappearance.
        if (playerHero.alive && currentPlayerObjs[objIndex].activeSelf)

        {

            Instantiate(playerSpawnEffect[playerHero.TeamId], currentPlayerObjs[objIndex].transform.position, Quaternion.identity);



            yield return new WaitForSeconds(0.1f);



            currentPlayerObjs[objIndex].SetActive(false);

            playerHero.playerTag.gameObject.SetActive(false);



            PlayerController pCont = playerHero.gameObject.GetComponent<PlayerController>();



            if (pCont.interactiveObj != null)

            {

                pCont.interactiveObj.OnPlayerExit(playerHero);

            }



            yield return new WaitForSeconds(0.5f);

        }



        // The object already exists, so SpawnPlayer moves and reactivates it at the player's
        // default team node and calls OnRespawn.
        SpawnEffect(ApplicationData.CurrentGameData.PlayerGameData[playerHero.playerDataIndex]);



        yield return new WaitForSeconds(0.2f);



        SpawnPlayer(ApplicationData.CurrentGameData.PlayerGameData[playerHero.playerDataIndex]);

    }



    private void SpawnEffect(PlayerData _playerData)

    {

        // Nodes are used in reverse order of playerId: playerId 0 takes node 3 and playerId 3
        // takes node 0. In Gauntlet every player shares the first team spawn zone; otherwise each
        // player uses their own team's zone.
        int nodesCount = 3;



        Vector3 pos = Vector3.zero;



        if (gameMode == GameMode.ModeType.Gauntlet)

        {

            // Dead Gauntlet players get no effect here, though SpawnPlayer still creates their
            // object.
            if (!_playerData.alive)

                return;



            pos = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[0]].nodes[nodesCount - _playerData.playerId].WorldPosition + playerPosOffset + effectPosOFfset;

        }

        else

            pos = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[_playerData.TeamIndexId]].nodes[nodesCount - _playerData.playerId].WorldPosition + playerPosOffset + effectPosOFfset;





        // The effect offset is applied twice on this path: node + (0,14) + (0,-5) + (0,-5) puts
        // the effect 4 units above the node.
        SpawnEffect(pos, _playerData.Team);

    }



    public void SpawnEffect(Vector3 _spawnPos, Team _team)

    {

        GameObject tEffect = Instantiate(playerSpawnEffect[(int)_team], _spawnPos + effectPosOFfset, Quaternion.identity);

    }



    /// <summary>
    /// Only Tournament and TournamentRookie modes with a listed quest type pick a real spot. Every
    /// other case returns Vector3.zero plus playerPosOffset, which is (0, 14, 0).
    /// </summary>
    public Vector3 RespawnPlayerPosition(PlayerData _playerData)

    {

        Vector3 pos = Vector3.zero;



        //if not gauntlet or arcade:

        if (TournamentController.instance.gameMode == GameMode.ModeType.Tournament || TournamentController.instance.gameMode == GameMode.ModeType.TournamentRookie)

        {

            // For these quests the player comes back at a random spawn position in a random zone
            // that is active and is not a team zone.
            if (TournamentController.instance.questMode == QuestMode.QuestType.DeathMatch ||

                TournamentController.instance.questMode == QuestMode.QuestType.KingOfTheHill || TournamentController.instance.questMode == QuestMode.QuestType.WitchesEye)

            {

                var enemyZones = new System.Collections.Generic.List<DungeonZone>();

                for (int i = 0; i < dungeonData.dungeonZones.Length; i++)

                {

                    if (!dungeonData.IsZoneIdTeamZone(i) && dungeonData.dungeonZones[i].zoneActive)

                        enemyZones.Add(dungeonData.dungeonZones[i]);

                }



                // The integer Random.Range excludes its upper bound, so every listed zone can be
                // chosen.
                pos = enemyZones[UnityEngine.Random.Range(0, enemyZones.Count)].GetRandomSpawnPosition();

            }

            else if (TournamentController.instance.questMode == QuestMode.QuestType.CaptureTheFlag)

            {

                //return player to team spawn pos

                pos = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[_playerData.TeamIndexId]].nodes[3 - _playerData.playerId].WorldPosition;

            }

            else if (TournamentController.instance.questMode == QuestMode.QuestType.Obelisk)

            {

                //return player to obelisk pos

                var obelisks = DungeonEnvironmentBuilder.instance.currentObelisks;

                var validRespawnPositions = new System.Collections.Generic.List<Vector3>();



                for (int i = 0; i < obelisks.Length; i++)

                {

                    // Only obelisks owned by the player's team qualify, and the spot is 10 units
                    // below the obelisk. If the team owns none, the player returns to their team
                    // node.
                    if (obelisks[i].curTeamId == _playerData.teamId)

                        validRespawnPositions.Add(obelisks[i].transform.position + new Vector3(0, -10, 0));

                }



                if (validRespawnPositions.Count > 0)

                    pos = validRespawnPositions[UnityEngine.Random.Range(0, validRespawnPositions.Count)];

                else

                    pos = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[_playerData.TeamIndexId]].nodes[3 - _playerData.playerId].WorldPosition;

            }

            else if (TournamentController.instance.questMode == QuestMode.QuestType.Race)

            {

                //respawn at last completed flag

                int flagId = currentPlayerHeroes[_playerData.playerId].currentRaceFlag - 2;

                // The player returns to the flag two behind their current one: currentRaceFlag 3
                // gives flag 1. A negative result wraps to flag 2 once the player has completed
                // the race set.
                if (flagId < 0 && currentPlayerHeroes[_playerData.playerId].completedRaceSet)

                {

                    flagId = 2;

                }



                // Short-circuit evaluation keeps a negative flagId from indexing currentQuestObjs.
                // An inactive flag also sends the player back to their team node.
                if ((flagId < 0 && !currentPlayerHeroes[_playerData.playerId].completedRaceSet) || !DungeonEnvironmentBuilder.instance.currentQuestObjs[flagId].activeSelf)

                    pos = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[_playerData.TeamIndexId]].nodes[3 - _playerData.playerId].WorldPosition;

                else

                    pos = DungeonEnvironmentBuilder.instance.currentQuestObjs[flagId].transform.position + new Vector3(0, -10, 0);

            }

        }



        // playerPosOffset is added to every branch's result, including the default zero position.
        return pos + playerPosOffset;

    }



    private void SpawnPlayer(PlayerData _playerData)

    {

        // Uses the same node rule as the PlayerData SpawnEffect overload, but without the effect
        // offset.
        int nodesCount = 3;



        Vector3 pos = Vector3.zero;



        if (gameMode == GameMode.ModeType.Gauntlet)

        {

            pos = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[0]].nodes[nodesCount - _playerData.playerId].WorldPosition + playerPosOffset;

        }

        else

            pos = dungeonData.dungeonZones[dungeonData.teamSpawnZoneId[_playerData.TeamIndexId]].nodes[nodesCount - _playerData.playerId].WorldPosition + playerPosOffset;



        SpawnPlayer(_playerData, pos);

    }



    private void SpawnPlayer(PlayerData _playerData, Vector3 spawnPosition)

    {

        // A player object is created only the first time a playerId is spawned; later calls
        // reposition the existing object.
        if (currentPlayerObjs[_playerData.playerId] == null)

        {

            //spawn the player prefab

            GameObject player = GameCharacterAtlas.instance.GetPlayerObject();

            player.transform.position = spawnPosition;



            player.GetComponent<PlayerHero>().InitiatePlayer(_playerData);



            currentPlayerObjs[_playerData.playerId] = player;

            currentPlayerHeroes[_playerData.playerId] = player.GetComponent<PlayerHero>();



            // From Gauntlet level 2 on, the new hero takes its health and dead state from the
            // PlayerData, so a dead player's object starts hidden and their card shows them dead.
            if (gameMode == GameMode.ModeType.Gauntlet && ApplicationData.CurrentGameData.DungeonLevel > 1)

            {

                if (!_playerData.alive)

                {

                    currentPlayerHeroes[_playerData.playerId].alive = false;

                    currentPlayerHeroes[_playerData.playerId].SetPlayerActive(false, false, false);

                    currentPlayerHeroes[_playerData.playerId].playerTag.gameObject.SetActive(false);

                    PlayerCardController.instance.playerCards[_playerData.playerId].PlayerDead();

                }



                currentPlayerHeroes[_playerData.playerId].Health = _playerData.currentHealth;

                currentPlayerHeroes[_playerData.playerId].playerTag.UpdateHealthBar();

            }

        }

        else

        {

            SpawnPlayer(spawnPosition, _playerData.playerId);

        }

    }



    private void SpawnPlayer(Vector3 _spawnPos, int _playerId)

    {

        GameObject player = currentPlayerObjs[_playerId];

        player.transform.position = _spawnPos;



        // Reactivates objects that were hidden by a death or a teleport before OnRespawn runs.
        if (!player.activeSelf)

            player.SetActive(true);



        player.GetComponent<PlayerHero>().OnRespawn();

    }





    public void EjectPlayer(int _playerId)

    {

        // Cancels any pending respawn first, so that a routine cannot spawn the player after they
        // are removed.
        if (respawnCoroutines[_playerId] != null)

        {

            StopCoroutine(respawnCoroutines[_playerId]);

            respawnCoroutines[_playerId] = null;

        }



        currentPlayerHeroes[_playerId].EjectPlayer();

        currentPlayerHeroes[_playerId] = null;

        // The object slot stays set, but once Unity destroys the object its overloaded null check
        // passes, so a later SpawnPlayer creates a fresh object.
        Destroy(currentPlayerObjs[_playerId], 0.1f);

    }

}
