/// <summary>
/// Constant sudden-death settings: Id 6, a three-line description of no respawns and no monster
/// rewards, and the shortest RoundTime, 15.
/// </summary>
public class QuestModeSuddenDeath : QuestModeSettings
{
	public override int Id {
		get {
			return 6;
		}
	}

	public override string Name {
		get {
			return "Sudden Death";
		}
	}

	public override string ShortName {
		get {
			return "Sudden Death";
		}
	}

	public override string Description {
		get {
			return "Last Hero standing\nNo respawns\nMonsters grant no gold and no XP";
		}
	}

	public override int RoundTime {
		get {
			return 15;
		}
	}
}
