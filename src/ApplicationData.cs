using System.Collections.Generic;
using Newtonsoft.Json;
using Rewired;

// Data kept for the whole run of the application
public static class ApplicationData {

	public const string VERSION = "Helga - v1.7.1";
	public const string GAUNTLET_GOBKING_KEY = "GoblinKingKey";

	public static MultiplayerUserGroupManager CurrentLobbyData;
	private static bool rewiredSet;
	public static GameData CurrentGameData = null;


	// Disable the keyboard map of every player but the last one
	public static void SetUpRewired() {
		if (!rewiredSet) {
			// Excludes the system player, so the last entry is the last game player.
			IList<Rewired.Player> players = ReInput.players.GetPlayers(false);
			for (int i = 0; i < players.Count; i++) {
				players[i].controllers.maps.GetMap(ControllerType.Keyboard, 0, i).enabled = false;
			}
			// Needs at least one player. Only the last player keeps the keyboard.
			players[players.Count - 1].controllers.maps.GetMap(ControllerType.Keyboard, 0, players.Count - 1).enabled = true;
		}
	}

	// Best time of the goblin king gauntlet, stored encrypted
	public static float Gauntlet_GoblinKing_BestTime {
		get {
			// The value is stored as JSON text under the key.
			if (EncryptedPlayerPrefs.HasKey(GAUNTLET_GOBKING_KEY)) {
				return JsonConvert.DeserializeObject<float>(EncryptedPlayerPrefs.GetString(GAUNTLET_GOBKING_KEY));
			}
			// The first read stores 9999 as "no time yet", so any real run beats it.
			EncryptedPlayerPrefs.SetString(GAUNTLET_GOBKING_KEY, JsonConvert.SerializeObject(9999f));
			return 9999f;
		}
		set {
			EncryptedPlayerPrefs.SetString(GAUNTLET_GOBKING_KEY, JsonConvert.SerializeObject(value));
		}
	}
}
