/// <summary>
/// Lists the quest modes and builds a new settings object for a QuestType on each call. Null and
/// any unlisted value fall back to DeathMatch settings.
/// </summary>
public class QuestMode
{
	public enum QuestType
	{
		Null = 0,
		SuddenDeath = 1,
		DeathMatch = 2,
		KingOfTheHill = 3,
		CaptureTheFlag = 4,
		Race = 5,
		Obelisk = 6,
		WitchesEye = 7
	}

	public static QuestModeSettings GetQuestModeSettings (QuestMode.QuestType _questMode)
	{
		switch (_questMode) {
		case QuestType.DeathMatch:
			return new QuestModeDeathMatch ();
		case QuestType.KingOfTheHill:
			return new QuestModeKingOfTheHill ();
		case QuestType.CaptureTheFlag:
			return new QuestModeCaptureTheFlag ();
		case QuestType.Race:
			return new QuestModeRace ();
		case QuestType.Obelisk:
			return new QuestModeObelisk ();
		case QuestType.WitchesEye:
			return new QuestModeWitchesEye ();
		case QuestType.SuddenDeath:
			return new QuestModeSuddenDeath ();
		default:
			return new QuestModeDeathMatch ();
		}
	}
}
