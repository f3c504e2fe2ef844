using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs one tournament round per scene load: builds the round's dungeon, spawns the heroes, keeps
/// the round timer and the team scores, respawns the dead, and ends the round. A round that ends
/// with the lead tied goes to sudden death, where the last tied team standing wins. Run-wide state
/// lives in ApplicationData.CurrentGameData.
/// </summary>
public class TournamentController : MonoBehaviour
{
    public static TournamentController instance;

    [HideInInspector]
    public GameData gameData;
    [HideInInspector]
    public GameMode.ModeType gameMode;
    [HideInInspector]
    public QuestMode.QuestType questMode;
    [HideInInspector]
    public DungeonData dungeonData;

    [HideInInspector]
    public GameState gameState;

    /// <summary>
    /// GameVictoryPanel, inactive until a round is won.
    /// </summary>
    public GameObject victoryPanelObj;

    public float respawnTime;
    public float roundEndDelay;
    public float victoryPanelTime;

    private float roundTimer;
    private Team[] suddenDeathTeams = new Team[0];
    private Coroutine suddenDeathCheckRoutine;

    /// <summary>
    /// A sudden death check waits this long after a death, past the point where a Golden Chalice
    /// calls InterruptSuddenDeathGameOver.
    /// </summary>
    private const float SuddenDeathCheckDelay = 1.5f;

    public enum GameState
    {
        SetUp,
        Game,
        SuddenDeath,
        GameOver,
    }

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        SetUpGame();
    }

    void Update()
    {
        TimerUpdate();
    }

    void SetUpGame()
    {
        // With no run data, a two-player run on two teams is made so this scene can still start.
        if (ApplicationData.CurrentGameData == null)
        {
            ApplicationData.CurrentGameData = new GameData();
            ApplicationData.CurrentGameData.PlayerGameData = new PlayerData[] { new PlayerData(0, 0, 0, 0), new PlayerData(1, 1, 1, 1) };
        }

        gameData = ApplicationData.CurrentGameData;
        gameMode = gameData.CurrentGameMode;

        // Counts the round and picks its quest, unless one was already set.
        gameData.NewGameRound();
        questMode = gameData.CurrentQuestMode;

        BuildDungeon();

        // gameMode and questMode are set before the heroes spawn, since InitiatePlayer reads them.
        PlayerSpawnController.instance.FirstSpawnPlayers(dungeonData, gameMode);
        ItemDropController.instance.gameData = gameData;

        // gameState stays SetUp until this finishes, which keeps the timer, the AI and the
        // portals idle during the intro.
        StartCoroutine(StartGameAnimation());
    }

    void BuildDungeon()
    {
        // The dungeon tier follows the round: round 1 is tier 1, rounds 3 and later tier 3.
        int tier = Mathf.Clamp(gameData.GameRound, 1, 3);
        DungeonCreator.GenerateTournamentDungeon(gameData.GameSeed, tier, gameData.CurrentTeams().Length, questMode, out dungeonData);
        DungeonEnvironmentBuilder.instance.BuildTournamentDungeon(dungeonData);
        DungeonAstarController.instance.GenerateNewGraph(dungeonData, null);
    }

    IEnumerator StartGameAnimation()
    {
        GameModePanel.instance.SetGameMode();
        yield return StartCoroutine(GameModePanel.instance.PanelAnimate());
        ScoreInterface.instance.SetUpInterface(gameData);

        if (DungeonMasterGame.instance != null)
        {
            DungeonMasterGame.instance.PlayVoice(questMode);
        }

        // SetUpInterface already shows the round time.
        roundTimer = QuestMode.GetQuestModeSettings(questMode).RoundTime;
        yield return StartCoroutine(CountDownAnimation.instance.CountDownProcess());

        if (TournamentAudio.instance != null)
        {
            TournamentAudio.instance.PlayGameMusic();
        }

        gameState = GameState.Game;
    }

    /// <summary>
    /// The round timer runs on scaled time, so it stops while paused.
    /// </summary>
    void TimerUpdate()
    {
        if (gameState != GameState.Game && gameState != GameState.SuddenDeath)
        {
            return;
        }

        roundTimer -= Time.deltaTime;
        ScoreInterface.instance.UpdateCountDown(Mathf.CeilToInt(Mathf.Max(roundTimer, 0f)));

        if (roundTimer <= 0f)
        {
            if (gameState == GameState.Game)
            {
                RoundTimeUp();
            }
            else
            {
                RoundOver(SuddenDeathLeader());
            }
        }
    }

    /// <summary>
    /// A single top score wins the round; a tie at the top starts sudden death between the tied
    /// teams.
    /// </summary>
    void RoundTimeUp()
    {
        Team[] teams = gameData.CurrentTeams();
        int[] scores = gameData.ScoreData.TeamGameScore;
        List<Team> leaders = new List<Team>();
        for (int i = 0; i < teams.Length; i++)
        {
            if (leaders.Count == 0 || scores[(int)teams[i]] > scores[(int)leaders[0]])
            {
                leaders.Clear();
                leaders.Add(teams[i]);
            }
            else if (scores[(int)teams[i]] == scores[(int)leaders[0]])
            {
                leaders.Add(teams[i]);
            }
        }

        if (leaders.Count == 1)
        {
            RoundOver(leaders[0]);
        }
        else
        {
            StartSuddenDeath(leaders.ToArray());
        }
    }

    /// <summary>
    /// Every hero is brought back to its team's spawn, where the portals open, and nobody
    /// respawns after dying. Scores no longer change.
    /// </summary>
    void StartSuddenDeath(Team[] tiedTeams)
    {
        gameState = GameState.SuddenDeath;
        suddenDeathTeams = tiedTeams;

        QuestModeSettings suddenDeathSettings = QuestMode.GetQuestModeSettings(QuestMode.QuestType.SuddenDeath);
        roundTimer = suddenDeathSettings.RoundTime;
        ScoreInterface.instance.UpdateQuestHud(suddenDeathSettings.ShortName);

        if (TournamentAudio.instance != null)
        {
            TournamentAudio.instance.PlaySuddenDeathMusic();
        }
        if (DungeonMasterGame.instance != null)
        {
            DungeonMasterGame.instance.PlayVoice(QuestMode.QuestType.SuddenDeath);
        }

        PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
        for (int i = 0; i < playerHeroes.Length; i++)
        {
            if (playerHeroes[i] != null)
            {
                PlayerSpawnController.instance.TeleportPlayerToSpawn(playerHeroes[i].playerId);
            }
        }

        AISpawnController.instance.CreateSuddenDeathPortals();
    }

    void RestartSuddenDeathCheck()
    {
        if (suddenDeathCheckRoutine != null)
        {
            StopCoroutine(suddenDeathCheckRoutine);
        }
        suddenDeathCheckRoutine = StartCoroutine(SuddenDeathCheck());
    }

    IEnumerator SuddenDeathCheck()
    {
        yield return new WaitForSeconds(SuddenDeathCheckDelay);
        suddenDeathCheckRoutine = null;

        int teamsStanding = 0;
        for (int i = 0; i < suddenDeathTeams.Length; i++)
        {
            if (LivingHeroCount(suddenDeathTeams[i]) > 0)
            {
                teamsStanding++;
            }
        }

        if (gameState == GameState.SuddenDeath && teamsStanding <= 1)
        {
            RoundOver(SuddenDeathLeader());
        }
    }

    /// <summary>
    /// The tied team with the most living heroes; on equal counts the first of them.
    /// </summary>
    Team SuddenDeathLeader()
    {
        Team leader = suddenDeathTeams[0];
        for (int i = 1; i < suddenDeathTeams.Length; i++)
        {
            if (LivingHeroCount(suddenDeathTeams[i]) > LivingHeroCount(leader))
            {
                leader = suddenDeathTeams[i];
            }
        }
        return leader;
    }

    int LivingHeroCount(Team team)
    {
        int count = 0;
        PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
        for (int i = 0; i < playerHeroes.Length; i++)
        {
            if (playerHeroes[i] != null && playerHeroes[i].alive && playerHeroes[i].team == team)
            {
                count++;
            }
        }
        return count;
    }

    /// <summary>
    /// A Golden Chalice is about to resurrect a hero of this team, so a pending sudden death
    /// check is put back until after the resurrection.
    /// </summary>
    public void InterruptSuddenDeathGameOver(Team team)
    {
        if (gameState == GameState.SuddenDeath && suddenDeathCheckRoutine != null)
        {
            RestartSuddenDeathCheck();
        }
    }

    /// <summary>
    /// The respawn only happens if the round is still in Game when the timer runs out.
    /// </summary>
    public void PlayerDied(int playerId)
    {
        if (gameState == GameState.Game)
        {
            PlayerSpawnController.instance.TimedRespawnPlayer(playerId, GetRespawnTime());
        }
        else if (gameState == GameState.SuddenDeath)
        {
            RestartSuddenDeathCheck();
        }
    }

    /// <summary>
    /// playerId is the killer's. Kills only score in Deathmatch.
    /// </summary>
    public void PlayerKilled(int playerId)
    {
        if (questMode == QuestMode.QuestType.DeathMatch)
        {
            PlayerSpawnController.instance.currentPlayerHeroes[playerId].DeathmatchKill();
        }
    }

    public float GetRespawnTime()
    {
        return respawnTime;
    }

    /// <summary>
    /// Scores count only in Game. The point goes to the team of the player at playerDataIndex.
    /// </summary>
    public void ScorePoint(int playerDataIndex)
    {
        if (gameState != GameState.Game)
        {
            return;
        }

        PlayerData playerData = gameData.PlayerGameData[playerDataIndex];
        Team team = playerData.Team;
        bool wasLeading = IsSoleLeader(team);

        gameData.ScoreData.TeamGameScore[(int)team]++;
        ScoreInterface.instance.UpdateScores(gameData.ScoreData.TeamGameScore);

        if (TournamentAudio.instance != null)
        {
            TournamentAudio.instance.PlayScore();
        }

        bool takenLead = !wasLeading && IsSoleLeader(team);
        if (takenLead)
        {
            ActivityFeedController.instance.TakenLead(team);
            if (DungeonMasterGame.instance != null)
            {
                DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.LeadTaken_Dragon, team);
            }
        }

        // The ticking quests report every point in the feed; other points are announced unless
        // the lead announcement already played.
        if (questMode == QuestMode.QuestType.Obelisk)
        {
            ActivityFeedController.instance.ObeliskTick(team);
        }
        else if (questMode == QuestMode.QuestType.WitchesEye)
        {
            ActivityFeedController.instance.WitchesEyeTick(PlayerSpawnController.instance.currentPlayerHeroes[playerData.playerId]);
        }
        else if (!takenLead && DungeonMasterGame.instance != null)
        {
            DungeonMasterGame.instance.PlayVoice(DungeonMasterGame.VoiceType.Score_Dragon, team);
        }
    }

    public void SubtractScorePoint(int playerDataIndex)
    {
        if (gameState != GameState.Game)
        {
            return;
        }

        Team team = gameData.PlayerGameData[playerDataIndex].Team;
        gameData.ScoreData.TeamGameScore[(int)team]--;
        ScoreInterface.instance.UpdateScores(gameData.ScoreData.TeamGameScore);
    }

    bool IsSoleLeader(Team team)
    {
        int[] scores = gameData.ScoreData.TeamGameScore;
        Team[] teams = gameData.CurrentTeams();
        for (int i = 0; i < teams.Length; i++)
        {
            if (teams[i] != team && scores[(int)teams[i]] >= scores[(int)team])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Stops play, clears the dungeon of portals, monsters and quest objects, books the win and
    /// the scores, shows the victory panel and leaves for the load-out scene.
    /// </summary>
    void RoundOver(Team winningTeam)
    {
        bool suddenDeath = gameState == GameState.SuddenDeath;
        // GameOver first, so the monsters killed below drop nothing and give no experience.
        gameState = GameState.GameOver;

        if (suddenDeathCheckRoutine != null)
        {
            StopCoroutine(suddenDeathCheckRoutine);
            suddenDeathCheckRoutine = null;
        }

        if (TournamentAudio.instance != null)
        {
            if (suddenDeath)
            {
                TournamentAudio.instance.StopSuddenDeathMusic();
            }
            else
            {
                TournamentAudio.instance.StopGameMusic();
                TournamentAudio.instance.PlayRoundEndFx();
            }
            TournamentAudio.instance.PlayCrowdCheer();
        }

        ItemNotificationController.instance.EndNotifications();
        ScoreInterface.instance.CloseInterface();
        DungeonEnvironmentBuilder.instance.RemoveQuestObjectives();
        AISpawnController.instance.RemoveActivePortals();
        AISpawnController.instance.KillAllSpawnedAI();

        ScoreData scoreData = gameData.ScoreData;
        scoreData.TeamWinCount[(int)winningTeam]++;
        scoreData.CurrentScoreToHistory();
        scoreData.ResetGameScore();

        // Null lets the next round pick a new quest.
        gameData.CurrentQuestMode = QuestMode.QuestType.Null;

        // The panel shows every team's wins; the load-out then opens the dugout, or the Winner and
        // Loser screens once a team has the tournament.
        int winningTeamId;
        if (DungeonMasterGame.instance != null)
        {
            DungeonMasterGame.VoiceType voice = scoreData.TournamentComplete(out winningTeamId) ? DungeonMasterGame.VoiceType.Victory_Dragon : DungeonMasterGame.VoiceType.Win_Dragon;
            DungeonMasterGame.instance.PlayVoice(voice, winningTeam);
        }
        StartCoroutine(RoundVictory(winningTeam));
    }

    IEnumerator RoundVictory(Team winningTeam)
    {
        yield return new WaitForSeconds(roundEndDelay);
        victoryPanelObj.SetActive(true);
        victoryPanelObj.GetComponent<GameVictoryPanel>().SetUpPanel(gameData, winningTeam);
        yield return StartCoroutine(LoadNextLevel(victoryPanelTime, "GameLoadOut"));
    }

    IEnumerator LoadNextLevel(float delay, string levelName)
    {
        yield return new WaitForSeconds(delay);
        FadeController.instance.StartFadeIn(levelName);
    }

    /// <summary>
    /// Pause menu eject: removes the player who paused. A team left without players loses its
    /// place on the score display.
    /// </summary>
    public void EjectPlayer()
    {
        int _ejectPlayerId = PauseController.instance.playerPausedId;
        Team ejectTeam = gameData.GetPlayerData(_ejectPlayerId).Team;

        PlayerSpawnController.instance.EjectPlayer(_ejectPlayerId);

        // Rebuilds the player data without the ejected player and renumbers playerDataIndex from
        // 0, as the Gauntlet does.
        PlayerData[] _newArr = new PlayerData[gameData.PlayerGameData.Length - 1];
        int count = 0;
        bool teamLeft = false;
        for (int i = 0; i < gameData.PlayerGameData.Length; i++)
        {
            if (gameData.PlayerGameData[i].playerId != _ejectPlayerId)
            {
                _newArr[count] = gameData.PlayerGameData[i];
                _newArr[count].playerDataIndex = count;
                if (_newArr[count].Team == ejectTeam)
                {
                    teamLeft = true;
                }
                count++;
            }
        }

        PlayerHero[] _playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
        for (int i = 0; i < _playerHeroes.Length; i++)
        {
            for (int j = 0; j < _newArr.Length; j++)
            {
                if (_playerHeroes[i] != null && _newArr[j].playerId == _playerHeroes[i].playerId)
                {
                    _playerHeroes[i].playerDataIndex = _newArr[j].playerDataIndex;
                }
            }
        }

        gameData.PlayerGameData = _newArr;

        if (!teamLeft)
        {
            ScoreInterface.instance.EjectTeam(ejectTeam);
        }

        // With no players left, the game goes back to the menu on unscaled time.
        if (_newArr.Length <= 0)
        {
            PauseController.instance.ExitGame(0.2f);
        }

        PauseController.instance.PauseGame(false, _ejectPlayerId);
    }
}
