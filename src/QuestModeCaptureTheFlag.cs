/// <summary>
/// Constant capture-the-flag settings: Id 0, display names, a two-line description split by a
/// newline, and a RoundTime of 120.
/// </summary>
public class QuestModeCaptureTheFlag : QuestModeSettings
{
	public override int Id {
		get {
			return 0;
		}
	}

	public override string Name {
		get {
			return "Capture The Flag";
		}
	}

	public override string ShortName {
		get {
			return "CTF";
		}
	}

	public override string Description {
		get {
			return "Steal the enemy flag \nTake it to your flag to score";
		}
	}

	public override int RoundTime {
		get {
			return 120;
		}
	}
}
