/// <summary>
/// Constant deathmatch settings: Id 1, display names, a two-line description noting score loss to
/// monsters or traps, and a RoundTime of 120.
/// </summary>
public class QuestModeDeathMatch : QuestModeSettings
{
	public override int Id {
		get {
			return 1;
		}
	}

	public override string Name {
		get {
			return "Deathmatch";
		}
	}

	public override string ShortName {
		get {
			return "Deathmatch";
		}
	}

	public override string Description {
		get {
			return "Kill the enemy team\nDying to Monsters or Traps reduces your score";
		}
	}

	public override int RoundTime {
		get {
			return 120;
		}
	}
}
