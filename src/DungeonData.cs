// Layout and settings of a generated dungeon
[System.Serializable]
public class DungeonData {

	public DungeonSettings dungeonSettings;
	public Monster.MonsterType monster1;
	public Monster.MonsterType monster2;
	public QuestMode.QuestType questType;
	public int teamCount;
	public DungeonNode[,] dungeonNodes;
	public DungeonZone[] dungeonZones;
	public int seed = -1;
	/// <summary>
	/// Empty by default, so IsZoneIdTeamZone returns false for every zone until ids are assigned.
	/// </summary>
	public int[] teamSpawnZoneId = new int[0];


	/// <summary>
	/// Linear search, so duplicate ids in the array do no harm.
	/// </summary>
	public bool IsZoneIdTeamZone(int _zoneId) {
		for (int i = 0; i < teamSpawnZoneId.Length; i++) {
			if (_zoneId == teamSpawnZoneId[i])
				return true;
		}
		return false;
	}
}
