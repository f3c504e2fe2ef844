/// <summary>
/// Constant obelisk settings: Id 3, display names, a two-line description about capturing and
/// holding obelisks, and a RoundTime of 120.
/// </summary>
public class QuestModeObelisk : QuestModeSettings
{
	public override int Id {
		get {
			return 3;
		}
	}

	public override string Name {
		get {
			return "Obelisk";
		}
	}

	public override string ShortName {
		get {
			return "Obelisk";
		}
	}

	public override string Description {
		get {
			return "Capture obelisks through proximity \nHold them to score";
		}
	}

	public override int RoundTime {
		get {
			return 120;
		}
	}
}
