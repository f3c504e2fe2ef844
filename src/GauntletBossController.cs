/*
 * Drives one gauntlet level scene, sharing all progress through ApplicationData.CurrentGameData.
 * Start creates a default single-player Gauntlet game if none exists, revives players on level 1
 * only, and builds the current section's dungeon from the stored seed. It then sets up the
 * interface, spawns the players and plays an intro before gameState becomes Game. While in Game,
 * Update adds to the shared elapsed time. PlayerDied, PlayerExit and EjectPlayer all end in
 * CheckLevelComplete, which chooses game over, the next level, the next section or victory.
 */
using UnityEngine;
using System.Collections;

public class GauntletBossController : MonoBehaviour
{
	public static GauntletBossController instance;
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
	/// Counts heroes that left this level through PlayerExit; added to the dead count, it decides
	/// completion.
	/// </summary>
	private int playerExitCount;

	[HideInInspector]
	public GameState gameState;
	public GameObject gameOverPanelObj;
	public GameObject victoryPanelObj;
	public GameObject gauntletMusicPrefab;
	private GauntletMusic gauntletMusic;


	void Awake ()
	{
		instance = this;
	}

	void Start ()
	{
		SetUpGame ();
	}

	void Update ()
	{
		TimerUpdate ();
	}

	void SetUpGame ()
	{
		if (ApplicationData.CurrentGameData == null) {
			ApplicationData.CurrentGameData = new GameData ();
			ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.Gauntlet;
			ApplicationData.CurrentGameData.PlayerGameData = new PlayerData[]{ new PlayerData (0, 1, 0, 0) };
		}
		gameData = ApplicationData.CurrentGameData;
		gauntletSettings = GauntletDungeon.GetGauntletSettings (ApplicationData.CurrentGameData.GauntletType);

		PlayerAliveSetUp ();
		BuildDungeon ();
		ScoreInterface.instance.SetUpInterface (gameData);
		// Shown as minutes and seconds components, so 125 s displays 02:05 and hours are dropped:
		// 3725 s also displays 02:05.
		float time = ApplicationData.CurrentGameData.GauntletTime;
		System.TimeSpan t = System.TimeSpan.FromSeconds (time);
		ScoreInterface.instance.UpdateCountDown (string.Format ("{0:00}:{1:00}", t.Minutes, t.Seconds));
		if (ApplicationData.CurrentGameData.DungeonLevel == 1) {
			Instantiate (gauntletMusicPrefab);
		}
		PlayerSpawnController.instance.FirstSpawnPlayers (dungeonData, GameMode.ModeType.Gauntlet, false);
		ItemDropController.instance.gameData = gameData;
		// gameState stays at its default SetUp until this coroutine ends, so the timer does not
		// run during the intro.
		StartCoroutine (StartGameAnimation ());
	}

	void PlayerAliveSetUp ()
	{
		PlayerData[] playerData = ApplicationData.CurrentGameData.PlayerGameData;
		int dungeonLevel = ApplicationData.CurrentGameData.DungeonLevel;
		// Dead players are revived only on dungeon level 1; on later levels they stay dead.
		for (int i = 0; i < playerData.Length; i++) {
			if (!playerData [i].alive) {
				if (dungeonLevel != 1) {
					continue;
				}
				playerData [i].alive = true;
			}
		}
	}

	void BuildDungeon ()
	{
		int seed = ApplicationData.CurrentGameData.GameSeed;
		dungeonSection = ApplicationData.CurrentGameData.DungeonSection;
		GauntletSettings gauntletSettings = GauntletDungeon.GetGauntletSettings (ApplicationData.CurrentGameData.GauntletType);
		// The section picks the environment, and only sections 1 to 3 produce dungeonData. That
		// section's monsters-used record is passed by ref so generation can update it.
		DungeonSettings dungeonSettings = Dungeon.GetDungeonSettings (gauntletSettings.GetSectionDungeonEnvironment (dungeonSection));
		if (ApplicationData.CurrentGameData.DungeonSection == 1) {
			DungeonCreator.GenerateGauntletDungeon (seed, dungeonSettings, ref ApplicationData.CurrentGameData.Section1MonstersUsed, out dungeonData);
		} else if (ApplicationData.CurrentGameData.DungeonSection == 2) {
			DungeonCreator.GenerateGauntletDungeon (seed, dungeonSettings, ref ApplicationData.CurrentGameData.Section2MonstersUsed, out dungeonData);
		} else if (ApplicationData.CurrentGameData.DungeonSection == 3) {
			DungeonCreator.GenerateGauntletDungeon (seed, dungeonSettings, ref ApplicationData.CurrentGameData.Section3MonstersUsed, out dungeonData);
		}
		DungeonCreator.DebugLogDungeonZones (dungeonData.dungeonNodes, false);
		DungeonCreator.DebugLogDungeon (dungeonData.dungeonNodes);
		// The environment and the pathfinding graph are both built from the dungeonData generated
		// above, so generation must come first.
		DungeonEnvironmentBuilder.instance.BuildGauntletDungeon (dungeonData);
		DungeonAstarController.instance.GenerateNewGraph (dungeonData, null);
	}

	IEnumerator StartGameAnimation ()
	{
		// Level 1 plays the mode panel and then the countdown; later levels only wait two fixed
		// steps.
		if (ApplicationData.CurrentGameData.DungeonLevel == 1) {
			GameModePanel.instance.SetGameMode ();
			yield return StartCoroutine (GameModePanel.instance.PanelAnimate ());
			yield return StartCoroutine (CountDownAnimation.instance.CountDownProcess ());				
		} else {
			yield return new WaitForFixedUpdate ();
			yield return new WaitForFixedUpdate ();
		}
		gameState = GameState.Game;
	}

	IEnumerator PlayIntroLevelVoice ()
	{
		yield return new WaitForSeconds (1.2f);
	}

	void TimerUpdate ()
	{
		if (gameState == GameState.Game) {
			ApplicationData.CurrentGameData.GauntletTime += Time.deltaTime;
			float time = ApplicationData.CurrentGameData.GauntletTime;
			System.TimeSpan t = System.TimeSpan.FromSeconds (time);
			ScoreInterface.instance.UpdateCountDown (string.Format ("{0:00}:{1:00}", t.Minutes, t.Seconds));
		}
	}

	public void PlayerDied (int _playerId)
	{
		// playerDataIndex maps a hero to its PlayerGameData entry; EjectPlayer renumbers these
		// indices.
		ApplicationData.CurrentGameData.PlayerGameData [PlayerSpawnController.instance.currentPlayerHeroes [_playerId].playerDataIndex].alive = false;
		CheckLevelComplete ();
	}

	public void PlayerExit (int _playerId)
	{
		playerExitCount++;
		PlayerHero playerHero = PlayerSpawnController.instance.currentPlayerHeroes [_playerId];
		// Health is saved on exit so it carries into the next level.
		ApplicationData.CurrentGameData.PlayerGameData [playerHero.playerDataIndex].currentHealth = playerHero.Health;
		CheckLevelComplete ();
	}

	/// <summary>
	/// Deaths are checked first, so everyone dead is a wipe rather than a completion. With 3
	/// players, 1 dead and 2 exited gives 1 + 2 = 3, so the level is complete.
	/// </summary>
	void CheckLevelComplete ()
	{
		PlayerData[] playerData = ApplicationData.CurrentGameData.PlayerGameData;
		int playerDeadCount = 0;
		for (int i = 0; i < playerData.Length; i++) {
			if (!playerData [i].alive) {
				playerDeadCount += 1;
			}
		}
		if (playerDeadCount == playerData.Length) {
			GauntletMusic.instance.StopMusic ();
			ApplicationData.CurrentGameData.Wipe = true;
			gameState = GameState.GameOver;
			StartCoroutine (ActiveGameObject (1.5f, gameOverPanelObj));
		} else if (playerExitCount + playerDeadCount == playerData.Length) {
			LevelComplete ();
		}
	}

	void LevelComplete ()
	{
		gameState = GameState.SectionComplete;
		// After the section check, a DungeonSection above 3 means the gauntlet is won; otherwise
		// GameLoadOut loads. When the check fails, the Gauntlet scene reloads.
		if (ApplicationData.CurrentGameData.SectionComplete ()) {
			GauntletMusic.instance.StopMusic ();
			TournamentAudio.instance.PlayRoundEndFx ();
			if (ApplicationData.CurrentGameData.DungeonSection > 3) {
				ApplicationData.CurrentGameData.Complete = true;
				StartCoroutine (ActiveGameObject (1.5f, victoryPanelObj));
			} else {
				StartCoroutine (LoadNextLevel (0.5f, "GameLoadOut"));
			}
		} else {
			StartCoroutine (LoadNextLevel (0.5f, "Gauntlet"));
		}
	}

	IEnumerator LoadNextLevel (float delay, string levelName)
	{
		yield return new WaitForSeconds (delay);
		FadeController.instance.StartFadeIn (levelName);
	}

	IEnumerator ActiveGameObject (float delay, GameObject obj)
	{
		yield return new WaitForSeconds (delay);
		obj.SetActive (true);
	}

	public void EndGameComplete ()
	{
		FadeController.instance.StartFadeIn ("GameLoadOut");
	}

	/// <summary>
	/// A hero whose alive flag is false while its data still says alive did not go through
	/// PlayerDied, so it is taken as a counted exit and removed from playerExitCount.
	/// </summary>
	public void EjectPlayer ()
	{
		int playerId = PauseController.instance.playerPausedId;
		PlayerHero ejectHero = PlayerSpawnController.instance.currentPlayerHeroes [playerId];
		if (!ejectHero.alive && ApplicationData.CurrentGameData.PlayerGameData [ejectHero.playerDataIndex].alive) {
			playerExitCount--;
		}

		PlayerSpawnController.instance.EjectPlayer (playerId);
		// One shorter array assumes exactly one entry has this playerId. Removing id 1 from ids 0,
		// 1, 2 gives ids 0, 2 with indices 0, 1.
		PlayerData[] newPlayerData = new PlayerData[ApplicationData.CurrentGameData.PlayerGameData.Length - 1];
		int index = 0;
		for (int i = 0; i < ApplicationData.CurrentGameData.PlayerGameData.Length; i++) {
			if (ApplicationData.CurrentGameData.PlayerGameData [i].playerId != playerId) {
				newPlayerData [index] = ApplicationData.CurrentGameData.PlayerGameData [i];
				newPlayerData [index].playerDataIndex = index;
				index++;
			}
		}

		PlayerHero[] currentPlayers = PlayerSpawnController.instance.currentPlayerHeroes;
		// Null hero slots are skipped; each remaining hero takes the new index of the entry with
		// its playerId.
		for (int i = 0; i < currentPlayers.Length; i++) {
			for (int j = 0; j < newPlayerData.Length; j++) {
				if (currentPlayers [i] != null) {
					if (newPlayerData [j].playerId == currentPlayers [i].playerId) {
						currentPlayers [i].playerDataIndex = newPlayerData [j].playerDataIndex;
					}
				}
			}
		}
		PlayerSpawnController.instance.currentPlayerHeroes = currentPlayers;
		ApplicationData.CurrentGameData.PlayerGameData = newPlayerData;
		PauseController.instance.PauseGame (false, playerId);
		// Completion is checked again because removing a player can make the exit and death counts
		// equal the new length; with nobody left the game exits.
		if (newPlayerData.Length > 0) {
			CheckLevelComplete ();
		} else {
			PauseController.instance.ExitGame (0.2f);
		}
	}

	public enum GameState
	{
		SetUp,
		Game,
		GameOver,
		SectionComplete
	}
}
