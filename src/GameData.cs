/*
 * Holds the state of one game session: players, seed, quest rotation, tournament scores and
 * gauntlet progress. The constructor seeds Unity's random generator from the clock, draws a game
 * seed and creates four players, with players 0 and 2 on team 0 and players 1 and 3 on team 1.
 * SectionComplete advances gauntlet levels and sections and draws a new seed, while RetryGauntlet
 * rewinds that progress and restores players from clones of StartingPlayerData. NewGameRound and
 * SetNextQuest rotate quest types so none repeats until all from index 2 upward have been played.
 */
using UnityEngine;
using System.Collections.Generic;

// Data of the game currently being played
public class GameData {

	public bool NetworkedGame;
	public int GameSeed;
	public PlayerData[] PlayerGameData;
	public float GauntletTime;
	public bool Wipe;
	public bool Complete;
	public PlayerData[] StartingPlayerData;
	public QuestMode.QuestType CurrentQuestMode;
	public int GameRound;
	public GameMode.ModeType CurrentGameMode = GameMode.ModeType.Tournament;
	public GauntletDungeon.GauntletType GauntletType = GauntletDungeon.GauntletType.GoblinKing;

	/// Gauntlet progress
	public int DungeonLevel = 1;
	public int DungeonSection = 1;
	public bool[][] Section1MonstersUsed = new bool[0][];
	public bool[][] Section2MonstersUsed = new bool[0][];
	public bool[][] Section3MonstersUsed = new bool[0][];

	public ScoreData ScoreData = new ScoreData();
	public bool[] CompletedQuests = new bool[System.Enum.GetValues(typeof(QuestMode.QuestType)).Length];


	public GameData() {
		CompletedQuests = new bool[System.Enum.GetValues(typeof(QuestMode.QuestType)).Length];
		CompletedQuests[0] = true;

		// Casting Ticks to int keeps only the low 32 bits, which still differ between runs.
		Random.seed = (int)System.DateTime.Now.Ticks;
		GameSeed = Random.Range(0, 99999999);

		PlayerGameData = new PlayerData[] {
			new PlayerData(0, 0, 0, 1),
			new PlayerData(1, 1, 1, 0),
			new PlayerData(2, 0, 0, 1),
			new PlayerData(3, 1, 1, 0)
		};
	}

	// All teams that have at least one player
	public Team[] CurrentTeams() {
		List<Team> teams = new List<Team>();
		for (int i = 0; i < PlayerGameData.Length; i++) {
			if (!teams.Contains(PlayerGameData[i].Team))
				teams.Add(PlayerGameData[i].Team);
		}
		return teams.ToArray();
	}

	public PlayerData GetPlayerData(int _playerId) {
		for (int i = 0; i < PlayerGameData.Length; i++) {
			if (PlayerGameData[i].playerId == _playerId)
				return PlayerGameData[i];
		}
		return null;
	}

	// Move on to the next dungeon level. Returns true when a whole section is complete
	public bool SectionComplete() {
		GameSeed = Random.Range(0, 99999999);
		DungeonLevel++;
		// Three levels per section, for example level 3 of section 1 becomes level 1 of section 2
		// and returns true.
		if (DungeonLevel > 3) {
			DungeonLevel = 1;
			DungeonSection++;
			return true;
		}
		return false;
	}

	// Reset the gauntlet progress and restore the players as they started
	public void RetryGauntlet() {
		Section1MonstersUsed = new bool[0][];
		Section2MonstersUsed = new bool[0][];
		Section3MonstersUsed = new bool[0][];
		GauntletTime = 0;
		DungeonLevel = 1;
		DungeonSection = 1;
		Wipe = false;
		Complete = false;

		if (StartingPlayerData != null) {
			PlayerGameData = new PlayerData[StartingPlayerData.Length];
			for (int i = 0; i < StartingPlayerData.Length; i++) {
				// Cloning keeps the saved start state unchanged by later edits to PlayerGameData.
				PlayerGameData[i] = StartingPlayerData[i].Clone();
			}
		}
	}

	public void NewGameRound() {
		GameRound++;
		// default is enum value 0, so a quest is picked only when none is set yet.
		if (CurrentQuestMode == default(QuestMode.QuestType))
			SetNextQuest();
	}

	// Pick a random quest that hasn't been played yet. Once all are played, start over
	public void SetNextQuest() {
		// Indexes below 2 never enter the rotation.
		int firstQuestIndex = 2;
		List<int> availableQuests = new List<int>();

		for (int i = firstQuestIndex; i < CompletedQuests.Length; i++) {
			if (!CompletedQuests[i])
				availableQuests.Add(i);
		}

		if (availableQuests.Count == 0) {
			// Once indexes 2 and up are all done, a fresh array clears every flag, index 0
			// included, and the pool is rebuilt.
			CompletedQuests = new bool[System.Enum.GetValues(typeof(QuestMode.QuestType)).Length];
			for (int i = firstQuestIndex; i < CompletedQuests.Length; i++) {
				if (!CompletedQuests[i])
					availableQuests.Add(i);
			}
		}

		CurrentQuestMode = (QuestMode.QuestType)availableQuests[Random.Range(0, availableQuests.Count)];
		CompletedQuests[(int)CurrentQuestMode] = true;
	}
}
