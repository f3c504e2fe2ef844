/*
 * Serializable record of one player's hero, team, resources and experience between rounds. Setting
 * ExperiencePoints spends experience on levels through LevelUp, each level costing HeroLevel × 25,
 * and keeps the remainder. Experience tokens are kept per round as nested lists;
 * GetExperienceTokens takes 0-based round ids while AddExperienceToken takes 1-based ones. Clone
 * copies arrays and lists element by element, so the copy shares no collections with the source.
 */
using System.Collections.Generic;

// Data of a single player, kept between rounds
[System.Serializable]
public class PlayerData {

	public const int MaxHeroLevel = 10;
	public const int ExperienceReqPerLevel = 25;

	public int playerDataIndex;
	public int playerId;
	public bool alive;
	public int currentHealth;
	public Team Team;
	public int TeamIndexId;
	public int curPlayerExperience;
	public string Name = "Player";
	public HeroType Hero = HeroType.Drake;
	public int teamId = -1;
	public int HeroLevel = 1;
	public int[] HeroAbilityLevels = new int[4];
	public int Gold = 5;
	public int AbilityPoints = 1;
	public int BribeCost = 2;
	public List<int> PlayerItemIds = new List<int>();
	public List<List<int>> experienceTokens = new List<List<int>>();


	public PlayerData() {
	}

	/// <summary>
	/// _index sets both playerDataIndex and playerId, and _team is cast to the Team enum.
	/// </summary>
	public PlayerData(int _index, int _team, int _teamIndex, int _teamId = 0) {
		playerDataIndex = _index;
		playerId = _index;
		this.Team = (Team)_team;
		teamId = _teamId;
		TeamIndexId = _teamIndex;
	}

	public void LevelUp() {
		// At MaxHeroLevel neither the level nor the ability points change.
		if (HeroLevel < MaxHeroLevel) {
			HeroLevel++;
			AbilityPoints++;
		}
	}

	// Setting the experience levels the hero up as long as the requirement is met
	public int ExperiencePoints {
		get {
			return curPlayerExperience;
		}
		set {
			// Setting the current value again does nothing. For example, level 1 with 0 experience
			// set to 80: 80 ≥ 25 leaves 55 at level 2, 55 ≥ 50 leaves 5 at level 3, and 5 < 75
			// stops.
			if (value != curPlayerExperience) {
				curPlayerExperience = value;
				for (int i = 0; i < MaxHeroLevel - HeroLevel; i++) {
					if (curPlayerExperience >= ExperienceRequirement) {
						curPlayerExperience -= ExperienceRequirement;
						LevelUp();
					} else {
						break;
					}
				}
			}
		}
	}

	public int ExperienceRequirement {
		get {
			return HeroLevel * ExperienceReqPerLevel;
		}
	}

	public List<int> GetExperienceTokens(int _roundId) {
		if (_roundId >= experienceTokens.Count) {
			// Pads with empty lists so _roundId is a valid index, for example round 2 on an empty
			// list adds three lists.
			while (experienceTokens.Count <= _roundId) {
				experienceTokens.Add(new List<int>());
			}
		}

		if (experienceTokens.Count == 0)
			return null;

		return experienceTokens[_roundId];
	}

	public void AddExperienceToken(int _roundId, int _tokenId) {
		// Pads up to _roundId lists, then writes to index _roundId - 1, for example round 3 on an
		// empty list adds three lists and stores the token in the third.
		if (experienceTokens.Count < _roundId) {
			int missingRounds = _roundId - experienceTokens.Count;
			for (int i = 0; i < missingRounds; i++) {
				experienceTokens.Add(new List<int>());
			}
		}
		experienceTokens[_roundId - 1].Add(_tokenId);
	}

	public PlayerData Clone() {
		int[] abilityLevels = new int[HeroAbilityLevels.Length];
		for (int i = 0; i < abilityLevels.Length; i++) {
			abilityLevels[i] = HeroAbilityLevels[i];
		}

		List<int> itemIds = new List<int>();
		for (int i = 0; i < PlayerItemIds.Count; i++) {
			itemIds.Add(PlayerItemIds[i]);
		}

		List<List<int>> tokens = new List<List<int>>();
		for (int i = 0; i < experienceTokens.Count; i++) {
			tokens.Add(new List<int>());
			for (int j = 0; j < experienceTokens[i].Count; j++) {
				tokens[i].Add(experienceTokens[i][j]);
			}
		}

		return new PlayerData() {
			Name = Name,
			playerDataIndex = playerDataIndex,
			playerId = playerId,
			alive = alive,
			currentHealth = currentHealth,
			Hero = Hero,
			Team = this.Team,
			TeamIndexId = TeamIndexId,
			teamId = teamId,
			HeroLevel = HeroLevel,
			HeroAbilityLevels = abilityLevels,
			Gold = Gold,
			AbilityPoints = AbilityPoints,
			BribeCost = BribeCost,
			PlayerItemIds = itemIds,
			curPlayerExperience = curPlayerExperience,
			experienceTokens = tokens
		};
	}
}
