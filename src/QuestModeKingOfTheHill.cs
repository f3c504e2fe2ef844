/// <summary>
/// Constant king-of-the-hill settings: Id 2, the short name KINGS HILL, a two-line description and
/// a RoundTime of 120.
/// </summary>
public class QuestModeKingOfTheHill : QuestModeSettings
{
	public override int Id {
		get {
			return 2;
		}
	}

	public override string Name {
		get {
			return "King Of The Hill";
		}
	}

	public override string ShortName {
		get {
			return "KINGS HILL";
		}
	}

	public override string Description {
		get {
			return "Earn points through \nproximity to the Kings Banner";
		}
	}

	public override int RoundTime {
		get {
			return 120;
		}
	}
}
