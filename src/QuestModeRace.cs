/// <summary>
/// Constant race settings: Id 4, display names, a two-line description of the flag order and
/// respawns, and a RoundTime of 120.
/// </summary>
public class QuestModeRace : QuestModeSettings
{
	public override int Id {
		get {
			return 4;
		}
	}

	public override string Name {
		get {
			return "Race";
		}
	}

	public override string ShortName {
		get {
			return "Race";
		}
	}

	public override string Description {
		get {
			return "Get to flag 1, 2, 3 and then repeat \nRespawns are at your current flag";
		}
	}

	public override int RoundTime {
		get {
			return 120;
		}
	}
}
