/// <summary>
/// Constant Witches Eye settings: Id 5, display names, a three-line description with a life drain
/// while holding, and a RoundTime of 120.
/// </summary>
public class QuestModeWitchesEye : QuestModeSettings
{
	public override int Id {
		get {
			return 5;
		}
	}

	public override string Name {
		get {
			return "Witches Eye";
		}
	}

	public override string ShortName {
		get {
			return "Witches Eye";
		}
	}

	public override string Description {
		get {
			return "Find the Witches Eye \nEarn points by holding it\nHolding it drains your life";
		}
	}

	public override int RoundTime {
		get {
			return 120;
		}
	}
}
