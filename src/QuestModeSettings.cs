/// <summary>
/// Read-only id, names, description and round time that each quest mode overrides.
/// </summary>
public abstract class QuestModeSettings
{
	public abstract int Id {
		get;
	}

	public abstract string Name {
		get;
	}

	public abstract string ShortName {
		get;
	}

	public abstract string Description {
		get;
	}

	public abstract int RoundTime {
		get;
	}
}
