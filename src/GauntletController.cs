/*
 * Runs one gauntlet level. Start builds the dungeon for the current section from the shared game
 * data, spawns the players, plays the intro or a short pause, and only then sets gameState to
 * Game, which other controllers check before acting. Elapsed time lives in CurrentGameData, so it
 * keeps counting across levels. Each death, exit or ejection restarts a half-second check that
 * ends the run on a wipe, or loads the next scene once every player is dead or out.
 */
using UnityEngine;
using System.Collections;

public class GauntletController : MonoBehaviour
{
    public static GauntletController instance;

    [HideInInspector]
    public GameData gameData;
    [HideInInspector]
    public GauntletSettings gauntletSettings;
    [HideInInspector]
    public int dungeonSection;
    [HideInInspector]
    public int dungeonLevel;

    [HideInInspector]
    public DungeonData dungeonData;

    /// <summary>
    /// Heroes that reached the exit this level; CheckLevelComplete adds it to the dead count.
    /// </summary>
    private int playerExitCount;

    [HideInInspector]
    public GameState gameState;

    public GameObject gameOverPanelObj;
    public GameObject victoryPanelObj;

    /// <summary>
    /// The single pending level check, so a new death or exit restarts the delay instead of queuing
    /// a second check.
    /// </summary>
    private Coroutine gameOverRoutine;

    public GameObject gauntletMusicPrefab;
    private GauntletMusic gauntletMusic;

    public GameObject goblinKingBossRoomPrefab;


    /// <summary>
    /// SetUp lasts until StartGameAnimation finishes; leaving Game stops the timer and AI portal
    /// spawning, and GameOver also blocks pause input.
    /// </summary>
    public enum GameState
    {
        SetUp,
        Game,
        GameOver,
    }

    void Awake()
    {
        instance = this;
    }

    // Use this for initialization
    void Start()
    {
        SetUpGame();
    }

    // Update is called once per frame
    void Update()
    {
        TimerUpdate();
    }

    /// <summary>
    /// Without carried-over game data, a default one-player gauntlet at hero level 10 in section 2
    /// is created. Players are revived before the dungeon is built, and they are spawned only after
    /// BuildDungeon has set dungeonData.
    /// </summary>
    void SetUpGame()
    {
        if(ApplicationData.CurrentGameData == null)
        {
            ApplicationData.CurrentGameData = new GameData();
            ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.Gauntlet;
            ApplicationData.CurrentGameData.PlayerGameData = new PlayerData[1] { new PlayerData(0, 1, 0, 0) };
            ApplicationData.CurrentGameData.PlayerGameData[0].HeroLevel = 10;
            ApplicationData.CurrentGameData.DungeonSection = 2;
        }

        gameData = ApplicationData.CurrentGameData;
        gauntletSettings = GauntletDungeon.GetGauntletSettings(ApplicationData.CurrentGameData.GauntletType);

        PlayerAliveSetUp();
        BuildDungeon();
       
        if(ApplicationData.CurrentGameData.DungeonLevel == 1)
        {
            Instantiate(gauntletMusicPrefab);
        }

        // The last flag is false on level 1 and true on every later level.
        PlayerSpawnController.instance.FirstSpawnPlayers(dungeonData, GameMode.ModeType.Gauntlet,true && ApplicationData.CurrentGameData.DungeonLevel != 1);
        ItemDropController.instance.gameData = gameData;

        StartCoroutine(StartGameAnimation());
    }

    /// <summary>
    /// Dead players are revived only when level 1 starts; on later levels they stay dead.
    /// </summary>
    void PlayerAliveSetUp()
    {
        PlayerData[] dataArr = ApplicationData.CurrentGameData.PlayerGameData;
        int dungeonLevel = ApplicationData.CurrentGameData.DungeonLevel;

        for (int i = 0; i < dataArr.Length; i++)
        {
            if(dataArr[i].alive == false && dungeonLevel == 1)
            {
                dataArr[i].alive = true;
            }
        }
    }

    /// <summary>
    /// Section 4 of the GoblinKing gauntlet uses a fixed ASCII layout and a boss room. Sections 1–3
    /// are generated from the game seed, each with its own monsters-used list passed by ref, which
    /// the generator may update. The path-finding graph is built last, from the resulting
    /// dungeonData.
    /// </summary>
    void BuildDungeon()
    {
        int gameSeed = ApplicationData.CurrentGameData.GameSeed;
        dungeonSection = ApplicationData.CurrentGameData.DungeonSection;
        GauntletSettings gauntletSettings = GauntletDungeon.GetGauntletSettings(ApplicationData.CurrentGameData.GauntletType);

        //environment
        DungeonSettings dungeonSetting = Dungeon.GetDungeonSettings(gauntletSettings.GetSectionDungeonEnvironment(dungeonSection));


        if(dungeonSection == 4)
        {
            if(ApplicationData.CurrentGameData.GauntletType == GauntletDungeon.GauntletType.GoblinKing)
            {
                dungeonData = DungeonCreator.GenerateAsciiDungeonData(DungeonCreator.GoblinKingAsciiDungeonData(), dungeonSetting);
                DungeonEnvironmentBuilder.instance.BuildGauntletBossDungeon(dungeonData);

                Instantiate(goblinKingBossRoomPrefab);

                if (RoomBuilder.instance != null)
                {
                    RoomBuilder.instance.Build();
                }

           }
        }
        else
        {
            if (dungeonSection == 1)
            {
                DungeonCreator.GenerateGauntletDungeon(gameSeed, dungeonSetting, ref ApplicationData.CurrentGameData.Section1MonstersUsed, out dungeonData);
            }
            else if (dungeonSection == 2)
            {
                DungeonCreator.GenerateGauntletDungeon(gameSeed, dungeonSetting, ref ApplicationData.CurrentGameData.Section2MonstersUsed, out dungeonData);
            }
            else if (dungeonSection == 3)
            {
                DungeonCreator.GenerateGauntletDungeon(gameSeed, dungeonSetting, ref ApplicationData.CurrentGameData.Section3MonstersUsed, out dungeonData);
            }

            DungeonEnvironmentBuilder.instance.BuildGauntletDungeon(dungeonData);
        }

        DungeonCreator.DebugLogDungeonZones(dungeonData.dungeonNodes, false);
        DungeonCreator.DebugLogDungeon(dungeonData.dungeonNodes);

        DungeonAstarController.instance.GenerateNewGraph(dungeonData, null);
    }

    /// <summary>
    /// Level 1 runs the game-mode panel and the countdown; later levels wait two physics steps. In
    /// both cases gameState becomes Game only at the end.
    /// </summary>
    IEnumerator StartGameAnimation()
    {
        if(ApplicationData.CurrentGameData.DungeonLevel == 1)
        {
            GameModePanel.instance.SetGameMode();
            yield return StartCoroutine(GameModePanel.instance.PanelAnimate());
            ScoreInterface.instance.SetUpInterface(gameData);

            float timer = ApplicationData.CurrentGameData.GauntletTime;
            System.TimeSpan t = System.TimeSpan.FromSeconds(timer);
            // TimeSpan.Minutes drops whole hours, so 125 seconds reads 02:05, and 3725 seconds
            // also reads 02:05.
            ScoreInterface.instance.UpdateCountDown(string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds));
            yield return StartCoroutine(CountDownAnimation.instance.CountDownProcess());
        }
        else
        {
            ScoreInterface.instance.SetUpInterface(gameData);
            float timer = ApplicationData.CurrentGameData.GauntletTime;
            System.TimeSpan t = System.TimeSpan.FromSeconds(timer);
            ScoreInterface.instance.UpdateCountDown(string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds));
            yield return new WaitForFixedUpdate();
            yield return new WaitForFixedUpdate();
        }

        gameState = GameState.Game;
    }

    IEnumerator PlayIntroLevelVoice()
    {

        yield return new WaitForSeconds(1.2f);
    }

   

    /// <summary>
    /// Counts elapsed time upward into the shared game data, only while gameState is Game.
    /// </summary>
    void TimerUpdate()
    {
        if(gameState == GameState.Game)
        {
            ApplicationData.CurrentGameData.GauntletTime += Time.deltaTime;
            float timer = ApplicationData.CurrentGameData.GauntletTime;
            System.TimeSpan t = System.TimeSpan.FromSeconds(timer);
            ScoreInterface.instance.UpdateCountDown(string.Format("{0:00}:{1:00}", t.Minutes, t.Seconds));
        }
    }

    /// <summary>
    /// The hero is looked up by player id to find its PlayerGameData slot, which is why EjectPlayer
    /// keeps playerDataIndex in step after removing a slot.
    /// </summary>
    public void PlayerDied(int _playerId)
    {
        ApplicationData.CurrentGameData.PlayerGameData[PlayerSpawnController.instance.currentPlayerHeroes[_playerId].playerDataIndex].alive = false;

        if (gameOverRoutine != null)
        {
            StopCoroutine(gameOverRoutine);
        }
        gameOverRoutine = StartCoroutine(CheckLevelDelay());
    }

    public void PlayerExit(int _playerId)
    {
        playerExitCount++;
        PlayerHero _playerHero = PlayerSpawnController.instance.currentPlayerHeroes[_playerId];

        // Health carries over to the next level through the player's data slot.
        ApplicationData.CurrentGameData.PlayerGameData[_playerHero.playerDataIndex].currentHealth = _playerHero.Health;

        if(gameOverRoutine != null)
        {
            StopCoroutine(gameOverRoutine);
        }

        gameOverRoutine = StartCoroutine(CheckLevelDelay());
    }

   
    /// <summary>
    /// The half-second wait lets deaths or exits that happen together settle into one check.
    /// </summary>
    IEnumerator CheckLevelDelay()
    {
        yield return new WaitForSeconds(0.5f);
        CheckLevelComplete();
    }

    /// <summary>
    /// With three players, three deaths is a wipe, and one death plus two exits completes the
    /// level; one death plus one exit does nothing yet.
    /// </summary>
    void CheckLevelComplete()
    {
        PlayerData[] dataArr = ApplicationData.CurrentGameData.PlayerGameData;

        int deadPlayers = 0;
        for (int i = 0; i < dataArr.Length; i++)
        {
            if(dataArr[i].alive == false)
            {
                deadPlayers++;
            }
        }
        if(deadPlayers == dataArr.Length)
        {
            GauntletMusic.instance.StopMusic();
            ApplicationData.CurrentGameData.Wipe = true;
            gameState = GameState.GameOver;
            ItemNotificationController.instance.EndNotifications();
            StartCoroutine(ActiveGameObject(1.5f, gameOverPanelObj));
        }
        else if(playerExitCount + deadPlayers == dataArr.Length)
        {
            LevelComplete();
        }
    }

    /// <summary>
    /// Section 4 ends the run with the boss victory. Otherwise SectionComplete chooses between the
    /// load-out scene and reloading the Gauntlet scene for the next level.
    /// </summary>
    public void LevelComplete()
    {
        gameState = GameState.GameOver;
        ItemNotificationController.instance.EndNotifications();

        if (dungeonSection == 4)
        {
            BossComplete();
        }
        else if (ApplicationData.CurrentGameData.SectionComplete())
        {
            GauntletMusic.instance.StopMusic();
            StartCoroutine(LoadNextLevel(0.5f, "GameLoadOut"));
        }
        else
        {
            StartCoroutine(LoadNextLevel(0.5f, "Gauntlet"));
        }
    }

    public void BossComplete()
    {
        GauntletMusic.instance.StopMusic();
        ApplicationData.CurrentGameData.Complete = true;
        StartCoroutine(ActiveGameObject(1.5f, victoryPanelObj));
        TournamentAudio.instance.PlayCrowdCheer();
    }

    IEnumerator LoadNextLevel(float delay, string levelName)
    {
        yield return new WaitForSeconds(delay);
        FadeController.instance.StartFadeIn(levelName);
    }

    IEnumerator ActiveGameObject(float delay, GameObject obj)
    {
        yield return new WaitForSeconds(delay);
        obj.SetActive(true);
    }

    public void EndGameComplete()
    {
        FadeController.instance.StartFadeIn("GameLoadOut");
    }


    public void RetryGauntlet()
    {
        ApplicationData.CurrentGameData.RetryGauntlet();
        FadeController.instance.StartFadeIn("Gauntlet");
    }

    public void BackToGameLoadOut()
    {
        // Discards the run and starts a fresh gauntlet-mode GameData before leaving.
        ApplicationData.CurrentGameData = null;
        ApplicationData.CurrentGameData = new GameData();
        ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.Gauntlet;
        FadeController.instance.StartFadeIn("GameLoadOut");
    }

    
    /// <summary>
    /// Removes the player who opened the pause menu. The remaining data slots are packed and
    /// renumbered: ejecting player 1 from players 0, 1 and 2 leaves slots [0, 2] with indices 0 and
    /// 1, and player 2's hero is set to index 1 by matching playerId.
    /// </summary>
    public void EjectPlayer()
    {
        int _ejectPlayerId = PauseController.instance.playerPausedId;

        // A hero that already used the exit leaves the exit count along with its data.
        PlayerHero _ejectHero = PlayerSpawnController.instance.currentPlayerHeroes[_ejectPlayerId];
        if (!_ejectHero.alive && ApplicationData.CurrentGameData.PlayerGameData[_ejectHero.playerDataIndex].alive)
        {
            playerExitCount--;
        }

        PlayerSpawnController.instance.EjectPlayer(_ejectPlayerId);

        PlayerData[] _newArr = new PlayerData[ApplicationData.CurrentGameData.PlayerGameData.Length - 1];

        int count = 0;
        for (int i = 0; i < ApplicationData.CurrentGameData.PlayerGameData.Length; i++)
        {
            if (ApplicationData.CurrentGameData.PlayerGameData[i].playerId != _ejectPlayerId)
            {
                _newArr[count] = ApplicationData.CurrentGameData.PlayerGameData[i];
                _newArr[count].playerDataIndex = count;
             
                count++;
            }

        }

        PlayerHero[] _playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;

        for (int i = 0; i < _playerHeroes.Length; i++)
        {
            for (int j = 0; j < _newArr.Length; j++)
            {
                if(_playerHeroes[i] != null && _newArr[j].playerId == _playerHeroes[i].playerId)
                {
                    _playerHeroes[i].playerDataIndex = _newArr[j].playerDataIndex;
                }
            }
        }


        // With nobody left, the game exits to the menu after 0.2 unscaled seconds; the pause is
        // still cleared below.
        if (_newArr.Length <= 0)
        {
            PauseController.instance.ExitGame(0.2f);
        }

        PlayerSpawnController.instance.currentPlayerHeroes = _playerHeroes;
        ApplicationData.CurrentGameData.PlayerGameData = _newArr;

        PauseController.instance.PauseGame(false, _ejectPlayerId);

        // The remaining players may now all be dead or exited, so the level check runs again.
        if (_newArr.Length > 0)
        {
            if (gameOverRoutine != null)
            {
                StopCoroutine(gameOverRoutine);
            }
            gameOverRoutine = StartCoroutine(CheckLevelDelay());
        }
    }
}
