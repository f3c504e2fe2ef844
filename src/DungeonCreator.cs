/*
 * Builds the 21 by 9 DungeonNode grid and zone list that make up a level, in one of three ways:
 * from whitespace-separated ASCII layers (GenerateAsciiDungeonData), as a fixed walled arena
 * (GenerateMenuDungeon), or procedurally from a seed (GenerateGauntletDungeon and
 * GenerateTournamentDungeon, both through GenerateDungeon). The procedural path places 2x2 team
 * spawn rooms, then random rectangular rooms, then carves corridors between zones, and regenerates
 * all of it until every zone reaches every spawn. After that it sets door connections, surrounds
 * floor with walls, and places quest objectives, traps, chests, breakables and torches in that
 * order. The steps share the grid and the zone list through ref parameters, and later steps read
 * the features that earlier ones set on the grid. Two monster types are also picked from the
 * dungeon settings, with a shared used-flag array so that repeats are avoided across calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System.Diagnostics;

public static class DungeonCreator
{
	/// <summary>
	/// The grid is DUNGEON_SIZE_X by DUNGEON_SIZE_Y, 21 × 9 = 189 nodes. Every ASCII layer is read
	/// token by token into this grid, so each string needs at least 189 tokens or the parsers index
	/// past the end of their token array.
	/// </summary>
	public const int DUNGEON_SIZE_X = 21;
	public const int DUNGEON_SIZE_Y = 9;
	/// <summary>
	/// Width of the outer ring that IsPointInDungeonGrid excludes when padding is on. With 1, the
	/// usable cells are x 1..19 and y 1..7, which leaves the border free for walls.
	/// </summary>
	private const int DungeonPadding = 1;
	/// <summary>
	/// Distance between node centres; DUNGEON_OFFSET_POS uses it to compute the grid's horizontal
	/// offset.
	/// </summary>
	public const int DUNGEON_NODE_SPACING = 24;

	private const int MaxRoomCount = 12;

	/// <summary>
	/// GenerateDungeon draws the trap total with Random.Range(MinTraps, MaxTraps+1), so for ints
	/// the range is inclusive: 0 to 4 traps.
	/// </summary>
	private const int MinTraps = 0;
	private const int MaxTraps = 4;

	private const int MinChests = 2;
	private const int MaxChests = 4;

	private const int MinBreakables = 3;
	private const int MaxBreakables = 7;

	//for ascii
	public class AsciiDungeonData
	{
		/// <summary>
		/// Number of team spawn zones. GenerateZoneAscii treats zone ids 0 to teamCount-1 as those
		/// spawns, in team order.
		/// </summary>
		public int teamCount;

		/// <summary>
		/// Tokens are '#' wall, 'o' floor and 'x' door; anything else is empty (see
		/// AsciiToNodeType). Rows run from the top grid row (y = 8) down, and each row runs left to
		/// right.
		/// </summary>
		public string layoutData = string.Empty;

		/// <summary>
		/// Zone ids from zoneData whose zones are typed Passage. An id below teamCount is typed
		/// TeamSpawn instead.
		/// </summary>
		public int[] passageZoneIds = new int[0];

		/// <summary>
		/// Numeric tokens give each cell's zone id. Non-numeric tokens leave the cell out of every
		/// zone.
		/// </summary>
		public string zoneData = string.Empty;

		/// <summary>
		/// Feature letters are b, c, f, g and t (see AsciiToFeatureType); any other token adds no
		/// feature.
		/// </summary>
		public string featureData = string.Empty;
		/// <summary>
		/// Parallel to featureData: at cells with a recognised feature, a numeric token here
		/// becomes featureAssociatedZoneId.
		/// </summary>
		public string featureZoneIdData = string.Empty;
		/// <summary>
		/// Numeric tokens set specificSpriteId on their cell; other tokens leave it unchanged.
		/// </summary>
		public string spriteData = string.Empty;
	};

	/// <summary>
	/// Fixed four-team layout. Its passage id list holds 7, so that zone is typed Passage while
	/// zones 0 to 3 become team spawns.
	/// </summary>
	public static AsciiDungeonData DefaultAsciiDungeonData() {
		return new AsciiDungeonData{
			layoutData = " #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  #  #  o  o  #  -  -  #  #  #  #  #  #  #  #  #  #  #  #  o  o  #  #  o  o  #  #  #  #  o  o  o  o  x  o  o  o  o  o  x  o  o  #  #  x  #  #  o  o  x  o  o  o  o  #  #  #  #  x  #  #  #  #  #  #  o  o  o  o  o  #  #  #  x  #  #  o  o  o  o  o  o  o  o  #  #  #  #  #  #  o  #  -  #  o  o  o  o  o  o  o  #  #  #  x  #  #  o  o  x  o  o  #  -  #  #  #  #  #  #  #  #  #  #  o  o  #  #  o  o  #  #  #  #  -  -  -  -  -  -  -  -  -  -  #  o  o  #  #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  # ",
			teamCount = 4,
			zoneData = " #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  #  #  0  0  #  -  -  #  #  #  #  #  #  #  #  #  #  #  2  2  #  #  0  0  #  #  #  #  5  5  5  5  5  7  7  7  7  7  7  2  2  #  #  6  #  #  6  6  6  5  5  5  5  #  #  #  #  4  #  #  #  #  #  #  6  6  6  6  6  #  #  #  5  #  #  4  4  4  4  4  4  4  4  #  #  #  #  #  #  6  #  -  #  4  4  4  4  4  4  4  #  #  #  4  #  #  1  1  6  6  6  #  -  #  #  #  #  #  #  #  #  #  #  3  3  #  #  1  1  #  #  #  #  -  -  -  -  -  -  -  -  -  -  #  3  3  #  #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  # ",
			passageZoneIds = new int[] {7},
			featureData = " #  t  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  t  #  #  b  b  #  -  -  #  #  #  #  #  #  #  #  #  #  #  #  o  o  #  #  o  b  #  g  g  #  b  b  b  b  o  f  f  f  o  o  x  o  o  #  #  x  #  #  b  b  x  b  b  b  b  #  #  t  #  x  #  #  #  #  #  #  b  b  b  b  b  #  #  #  x  #  #  o  c  o  o  o  o  o  o  #  #  #  t  #  #  b  #  -  #  b  b  b  b  o  o  o  #  #  #  x  #  #  b  b  x  b  b  #  -  #  #  #  #  #  #  #  #  #  #  b  o  #  #  b  b  #  #  #  #  -  -  -  -  -  -  -  -  -  -  #  o  o  t  #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  # ",
			featureZoneIdData = " #  0  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  2  #  #  o  o  #  -  -  #  #  #  #  #  #  #  #  #  #  #  #  o  o  #  #  o  o  #  6  6  #  5  5  5  5  o  7  7  7  o  o  x  o  o  #  #  x  #  #  o  o  x  5  5  5  5  #  #  4  #  x  #  #  #  #  #  #  o  o  o  o  o  #  #  #  x  #  #  o  4  o  o  o  o  o  o  #  #  #  1  #  #  o  #  -  #  o  o  o  o  o  o  o  #  #  #  x  #  #  o  o  x  o  o  #  -  #  #  #  #  #  #  #  #  #  #  o  o  #  #  o  o  #  #  #  #  -  -  -  -  -  -  -  -  -  -  #  o  o  3  #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  # ",
			spriteData = " #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  #  #  o  o  #  -  -  #  #  #  #  #  #  #  #  #  #  #  #  o  o  #  #  o  o  #  #  #  #  o  o  o  o  o  o  o  o  o  o  x  o  o  #  #  x  #  #  o  o  x  o  o  o  o  #  #  #  #  x  #  #  #  #  #  #  o  o  o  o  o  #  #  #  x  #  #  o  o  o  o  o  o  o  o  #  #  #  #  #  #  o  #  -  #  o  o  o  o  o  o  o  #  #  #  x  #  #  o  o  x  o  o  #  -  #  #  #  #  #  #  #  #  #  #  o  o  #  #  o  o  #  #  #  #  -  -  -  -  -  -  -  -  -  -  #  o  o  #  #  #  #  #  -  -  -  -  -  -  -  -  -  -  -  -  -  #  #  #  # "
		};
	}

	/// <summary>
	/// Fixed single-team layout with no passage zones, so zone id 0 becomes the team spawn and the
	/// other ids become rooms.
	/// </summary>
	public static AsciiDungeonData MenuAsciiDungeonData() {
		return new AsciiDungeonData{
			layoutData = " -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  - ",
			teamCount = 1,
			zoneData = " -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  -  -  #  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  #  -  -  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  -  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  -  #  1  1  1  1  1  1  1  1  0  1  1  1  1  1  1  1  1  #  -  -  #  #  #  1  1  1  1  1  0  0  0  1  1  1  1  1  #  #  #  -  -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  - ",
			passageZoneIds = new int[0],
			featureData = " -  -  -  #  t  #  #  #  #  t  #  t  #  #  #  #  t  #  -  -  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  t  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  t  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  t  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  t  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  -  -  #  t  #  #  #  #  #  #  #  #  #  #  #  t  #  -  -  - ",
			featureZoneIdData = " -  -  -  #  #  #  #  #  #  1  #  1  #  #  #  #  #  #  -  -  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  1  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  1  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  1  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  1  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  -  -  #  #  #  #  #  #  #  0  #  #  #  #  #  #  #  -  -  - ",
			spriteData = " -  #  #  #  #  #  #  t  #  #  #  #  #  t  #  #  #  #  #  #  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  #  #  #  #  #  #  #  #  #  t  #  #  #  #  #  #  #  #  #  - "
		};
	}

	/// <summary>
	/// Another single-team layout with no passage zones, read in the same way, so zone id 0 again
	/// becomes the team spawn.
	/// </summary>
	public static AsciiDungeonData GoblinKingAsciiDungeonData() {
		return new AsciiDungeonData{
			layoutData = " -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  - ",
			teamCount = 1,
			zoneData = " -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  -  -  #  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  #  -  -  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  -  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  #  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  1  #  #  -  #  1  1  1  1  1  1  1  1  0  1  1  1  1  1  1  1  1  #  -  -  #  #  #  1  1  1  1  1  0  0  0  1  1  1  1  1  #  #  #  -  -  -  -  #  #  #  #  #  #  #  #  #  #  #  #  #  #  #  -  -  - ",
			passageZoneIds = new int[0],
			featureData = " -  -  -  #  t  -  t  #  #  #  #  #  #  #  t  -  t  #  -  -  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  t  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  t  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  t  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  t  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  -  -  #  t  #  t  #  #  #  #  #  #  #  t  #  t  #  -  -  - ",
			featureZoneIdData = " -  -  -  #  1  -  1  #  #  #  #  #  #  #  1  -  1  #  -  -  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  1  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  1  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  1  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  1  -  -  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  -  -  -  -  #  1  -  1  #  #  #  0  #  #  #  1  -  1  #  -  -  - ",
			spriteData = " -  #  #  #  #  #  #  t  #  #  #  #  #  t  #  #  #  #  #  #  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  -  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  #  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  o  #  #  -  #  #  #  #  #  #  #  #  #  t  #  #  #  #  #  #  #  #  #  - "
		};
	}

	/// <summary>
	/// Turns an AsciiDungeonData into a DungeonData with no randomness in the layout. Settings
	/// (random only when none are passed) and two monsters are chosen first, every node is
	/// allocated, the layers are parsed in a fixed order, and door connections are set last. Walls
	/// are taken from the layout layer as given; GenerateWalls is not run on this path.
	/// </summary>
	public static DungeonData GenerateAsciiDungeonData( AsciiDungeonData asciiDungeonData, DungeonSettings _dungeonSettings = null ) {
		DungeonData dungeonData = new DungeonData();
		dungeonData.dungeonNodes = new DungeonNode[DUNGEON_SIZE_X,DUNGEON_SIZE_Y];

		dungeonData.teamCount = asciiDungeonData.teamCount;

		// Without settings passed in, a random set is chosen; it is stored on the data and drives
		// the monster pick.
		if (_dungeonSettings == null) {
			_dungeonSettings = Dungeon.GetRandomDungeonSettings();
		}
		dungeonData.dungeonSettings = _dungeonSettings;
		// An empty outer array makes GetDungeonMonsters allocate fresh used-flags, so this call
		// ignores monsters chosen for earlier dungeons.
		bool[][] usedMonsters = new bool[0][];
		GetDungeonMonsters(dungeonData, ref usedMonsters);

		// Each parser below writes into existing nodes, so all 189 must exist before any of them
		// runs.
		for (int x = 0; x < dungeonData.dungeonNodes.GetLength(0); x++) {
			for (int y = 0; y < dungeonData.dungeonNodes.GetLength(1); y++) {
				dungeonData.dungeonNodes[x,y] = new DungeonNode();
			}
		}

		// Every parser walks the grid in the same top-row-first order, so token i of each layer
		// refers to the same cell.
		GenerateLayoutAscii(ref dungeonData.dungeonNodes, asciiDungeonData.layoutData);
		GenerateZoneAscii(ref dungeonData, asciiDungeonData.zoneData, asciiDungeonData.passageZoneIds);
		GenerateFeatureAscii(ref dungeonData.dungeonNodes, asciiDungeonData.featureData, asciiDungeonData.featureZoneIdData);
		GenerateSpriteIdAscii(ref dungeonData.dungeonNodes, asciiDungeonData.spriteData);
		// Runs after the zones are parsed, because it compares each door's zone id with its
		// neighbours'.
		SetDoorConnections(ref dungeonData.dungeonNodes);

		return dungeonData;
	}

	/// <summary>
	/// Sets every cell's node type from the layout layer and stamps its grid indices. It is the
	/// only parser that touches every cell; the others write only where their token means
	/// something.
	/// </summary>
	static void GenerateLayoutAscii(ref DungeonNode[,] _dungeonNodes, string _ascii) {
		// An empty separator array splits on any whitespace, and RemoveEmptyEntries drops the
		// blanks between runs of spaces, so " #  o " yields just "#" and "o".
		string[] asciiNodes = _ascii.Split(new char[0], System.StringSplitOptions.RemoveEmptyEntries);
		int asciiIndex = 0;
		// y counts down from the top row while x counts up, so token 0 is (0,8), token 20 is
		// (20,8) and token 21 is (0,7).
		for (int y = _dungeonNodes.GetLength(1)-1; y >= 0; y--) {
			for (int x = 0; x < _dungeonNodes.GetLength(0); x++) {
				_dungeonNodes[x,y].indexX = x;
				_dungeonNodes[x,y].indexY = y;
				_dungeonNodes[x,y].nodeType = AsciiToNodeType(asciiNodes[asciiIndex]);
				asciiIndex++;
			}
		}
	}

	/// <summary>
	/// Assigns zone ids from the zone layer and builds one DungeonZone per id. Each zone holds
	/// references to the same node objects as the grid.
	/// </summary>
	static void GenerateZoneAscii(ref DungeonData _dungeonData, string _ascii, int[] passageIds) {
		string[] asciiNodes = _ascii.Split(new char[0], System.StringSplitOptions.RemoveEmptyEntries);

		// Spawn zone ids are fixed to 0..teamCount-1, so an ASCII map must number its spawn zones
		// first.
		_dungeonData.teamSpawnZoneId = new int[_dungeonData.teamCount];
		for (int i = 0; i < _dungeonData.teamSpawnZoneId.Length; i++) {
			_dungeonData.teamSpawnZoneId[i] = i;
		}

		List<List<DungeonNode>> zoneNodes = new List<List<DungeonNode>>();
		int asciiIndex = 0;
		for (int y = _dungeonData.dungeonNodes.GetLength(1)-1; y >= 0; y--) {
			for (int x = 0; x < _dungeonData.dungeonNodes.GetLength(0); x++) {
				int zoneId = -1;
				// Only numeric tokens join a zone; '#' and '-' cells keep whatever zone id they
				// already had.
				if (int.TryParse(asciiNodes[asciiIndex], out zoneId)) {
					// Grows the list so that any id can index it. Skipping an id, for example
					// using only 0 and 2, leaves zone 1 with no nodes.
					while (zoneId >= zoneNodes.Count) {
						zoneNodes.Add(new List<DungeonNode>());
					}
					_dungeonData.dungeonNodes[x,y].indexX = x;
					_dungeonData.dungeonNodes[x,y].indexY = y;
					_dungeonData.dungeonNodes[x,y].zoneId = zoneId;
					zoneNodes[zoneId].Add(_dungeonData.dungeonNodes[x,y]);
				}
				asciiIndex++;
			}
		}

		// Zone type precedence is TeamSpawn over Passage over Room. With teamCount 4 and passage
		// ids {7}, zones 0-3 become TeamSpawn, 7 becomes Passage and every other id becomes Room.
		DungeonZone[] zones = new DungeonZone[zoneNodes.Count];
		for (int i = 0; i < zoneNodes.Count; i++) {
			DungeonZone.ZoneType zoneType = DungeonZone.ZoneType.Room;
			for (int j = 0; j < passageIds.Length; j++) {
				if (passageIds[j] == i) {
					zoneType = DungeonZone.ZoneType.Passage;
					break;
				}
			}
			if (i < _dungeonData.teamSpawnZoneId.Length) {
				zoneType = DungeonZone.ZoneType.TeamSpawn;
			}
			zones[i] = new DungeonZone{
				nodes = zoneNodes[i].ToArray(),
				zoneType = zoneType
			};
		}
		_dungeonData.dungeonZones = zones;
	}

	/// <summary>
	/// Adds features from the feature layer and, for those cells only, the associated zone id from
	/// the parallel layer. Both layers must use the same token order.
	/// </summary>
	static void GenerateFeatureAscii(ref DungeonNode[,] _dungeonNodes, string _featureAscii, string _zoneIdAscii) {
		string[] featureNodes = _featureAscii.Split(new char[0], System.StringSplitOptions.RemoveEmptyEntries);
		string[] zoneIdNodes = _zoneIdAscii.Split(new char[0], System.StringSplitOptions.RemoveEmptyEntries);
		int asciiIndex = 0;
		for (int y = _dungeonNodes.GetLength(1)-1; y >= 0; y--) {
			for (int x = 0; x < _dungeonNodes.GetLength(0); x++) {
				DungeonNode.NodeFeatureType featureType = DungeonNode.NodeFeatureType.Null;
				// Cells with an unrecognised feature token are skipped entirely, including their
				// zone id token.
				if (AsciiToFeatureType(featureNodes[asciiIndex], out featureType)) {
					_dungeonNodes[x,y].indexX = x;
					_dungeonNodes[x,y].indexY = y;
					_dungeonNodes[x,y].nodeFeatureType = featureType;
					int zoneId = -1;
					// A non-numeric zone token leaves featureAssociatedZoneId as it was.
					if (int.TryParse(zoneIdNodes[asciiIndex], out zoneId)) {
						_dungeonNodes[x,y].featureAssociatedZoneId = zoneId;
					}
				}
				asciiIndex++;
			}
		}
	}

	/// <summary>
	/// Copies numeric sprite tokens into specificSpriteId; every other cell keeps its current
	/// sprite id.
	/// </summary>
	static void GenerateSpriteIdAscii(ref DungeonNode[,] _dungeonNodes, string _ascii) {
		string[] asciiNodes = _ascii.Split(new char[0], System.StringSplitOptions.RemoveEmptyEntries);
		int asciiIndex = 0;
		for (int y = _dungeonNodes.GetLength(1)-1; y >= 0; y--) {
			for (int x = 0; x < _dungeonNodes.GetLength(0); x++) {
				int spriteId = -1;
				if (int.TryParse(asciiNodes[asciiIndex], out spriteId)) {
					_dungeonNodes[x,y].indexX = x;
					_dungeonNodes[x,y].indexY = y;
					_dungeonNodes[x,y].specificSpriteId = spriteId;
				}
				asciiIndex++;
			}
		}
	}

	/// <summary>
	/// '#', 'o' and 'x' are the only recognised tokens; '-', digits and any unknown string all map
	/// to Empty.
	/// </summary>
	static DungeonNode.NodeType AsciiToNodeType( string _ascii ) {
		switch(_ascii) {
		case "#" :
			return DungeonNode.NodeType.Wall;
		case "o" :
			return DungeonNode.NodeType.Floor;
		case "x" :
			return DungeonNode.NodeType.Door;
		}
		return DungeonNode.NodeType.Empty;
	}
	/// <summary>
	/// Returns false with featureType Null for any token other than the five feature letters, and
	/// GenerateFeatureAscii treats that as no feature.
	/// </summary>
	static bool AsciiToFeatureType(string _ascii, out DungeonNode.NodeFeatureType featureType) {
		switch(_ascii) {
		case "b" :
			featureType = DungeonNode.NodeFeatureType.Breakable;
			return true;
		case "c" :
			featureType = DungeonNode.NodeFeatureType.Chest;
			return true;
		case "f" :
			featureType = DungeonNode.NodeFeatureType.FloorSpikes;
			return true;
		case "g" :
			featureType = DungeonNode.NodeFeatureType.Gargoyle;
			return true;
		case "t" :
			featureType = DungeonNode.NodeFeatureType.Torch;
			return true;
		}
		featureType = DungeonNode.NodeFeatureType.Null;
		return false;
	}

	/// <summary>
	/// X is half the span between the first and last column centres: (21 - 1) * 24 * 0.5 = 240,
	/// giving -240. Y is a fixed 122.
	/// </summary>
	public static Vector2 DUNGEON_OFFSET_POS {
		get {
			return new Vector2(-((DUNGEON_SIZE_X - 1) * DUNGEON_NODE_SPACING) * 0.5f, 122f);
		}
	}

	/// <summary>
	/// Builds the walled arena from BuildStadium as one Room zone covering all 189 nodes, and picks
	/// two monsters with fresh used-flags. No spawn rooms, passages or random features are
	/// generated here, and the seed is only stored on the result.
	/// </summary>
	public static void GenerateMenuDungeon(int seed, out DungeonData _dungeonData) {
		System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
		timer.Start();

		DungeonNode[,] dungeonNodes = new DungeonNode[0,0];
		List<DungeonZone> dungeonZones = new List<DungeonZone>();

		dungeonNodes = BuildStadium();
		// Cast flattens the 2D array into one sequence, so the zone lists every cell, walls
		// included.
		DungeonNode[] stadiumNodes = (dungeonNodes).Cast<DungeonNode>().ToArray();

		dungeonZones.Add(new DungeonZone{
			nodes = stadiumNodes,
			zoneType = DungeonZone.ZoneType.Room
		});

		_dungeonData = new DungeonData{
			seed = seed,
			dungeonSettings = Dungeon.GetRandomDungeonSettings(),
			dungeonNodes = dungeonNodes,
			dungeonZones = dungeonZones.ToArray()
		};

		// Fresh used-flags, as in GenerateAsciiDungeonData, so earlier dungeons do not affect this
		// pick.
		bool[][] usedMonsters = new bool[0][];
		GetDungeonMonsters(_dungeonData, ref usedMonsters);

		// Replaces each zone entry with a clone of the grid node at its indices, so the zone array
		// no longer shares node objects with the grid.
		for (int i = 0; i < dungeonZones.Count; i++) {
			for (int j = 0; j < dungeonZones[i].nodes.Length; j++) {
				dungeonZones[i].nodes[j] = dungeonNodes[dungeonZones[i].nodes[j].indexX,dungeonZones[i].nodes[j].indexY].Clone();
			}
		}

		timer.Stop();
		UnityEngine.Debug.Log("<color=cyan> DUNGEON GENERATION COMPLETE - duration: " + timer.ElapsedMilliseconds + "ms</color>");
	}

	/// <summary>
	/// Gauntlet dungeons always have two teams and no quest. usedMonsters is passed through by ref,
	/// so a series of gauntlet dungeons keeps drawing unused monsters until the pools run low.
	/// </summary>
	public static void GenerateGauntletDungeon(int seed, DungeonSettings dungeonSettings, ref bool[][] usedMonsters, out DungeonData _dungeonData) {
		GenerateDungeon(seed, 2, dungeonSettings, QuestMode.QuestType.Null, GameMode.ModeType.Gauntlet, ref usedMonsters, out _dungeonData);
	}

	/// <summary>
	/// Casts tier to Dungeon.Tier to pick settings, and monsters are chosen with fresh used-flags
	/// on every call.
	/// </summary>
	public static void GenerateTournamentDungeon(int seed, int tier, int _teamCount, QuestMode.QuestType _questType, out DungeonData _dungeonData) {
		bool[][] usedMonsters = new bool[0][];
		GenerateDungeon(seed, _teamCount, Dungeon.GetRandomTierDungeonSettings((Dungeon.Tier)tier), _questType, GameMode.ModeType.Tournament, ref usedMonsters, out _dungeonData);
	}

	/// <summary>
	/// Core of procedural generation. The layout loop rebuilds spawn rooms, rooms and passages from
	/// an empty grid until GeneratePassages reports a fully connected dungeon, and the later steps
	/// decorate that fixed layout. Every draw here and in the helpers goes through
	/// UnityEngine.Random, which is seeded first, so the same seed and arguments produce the same
	/// draws and the same dungeon.
	/// </summary>
	static void GenerateDungeon(int seed, int _teamCount, DungeonSettings _dungeonSettings, QuestMode.QuestType _questType, GameMode.ModeType modeType, ref bool[][] usedMonsters, out DungeonData _dungeonData) {
		UnityEngine.Random.seed = seed;

		System.Diagnostics.Stopwatch timer = new System.Diagnostics.Stopwatch();
		timer.Start();

		DungeonNode[,] dungeonNodes = new DungeonNode[0,0];
		List<DungeonZone>dungeonZones = new List<DungeonZone>();
		int[] teamSpawnZoneIds = new int[_teamCount];
		int teamSpawnCount = _teamCount;
		// Race and Obelisk place up to three objectives, one per Room zone, so those quests
		// require at least three rooms; other quests need two.
		int requiredRooms = 2;
		if (_questType == QuestMode.QuestType.Race) {
			requiredRooms = 3;
		} else if (_questType == QuestMode.QuestType.Obelisk) {
			requiredRooms = 3;
		}

		// Each pass starts from freshly allocated empty nodes and an empty zone list, so a failed
		// pass leaves nothing behind.
		while (true)
		{
			teamSpawnZoneIds = new int[_teamCount];
			dungeonZones = new List<DungeonZone>();

			dungeonNodes = new DungeonNode[DUNGEON_SIZE_X,DUNGEON_SIZE_Y];
			for (int x = 0; x < dungeonNodes.GetLength(0); x++) {
				for (int y = 0; y < dungeonNodes.GetLength(1); y++) {
					dungeonNodes[x,y] = new DungeonNode();
				}
			}

			// The zigzag tri and quad spawn points are used only for Capture the Flag with 3 or 4
			// teams. Every other case uses the corner or free-choice points in GenerateSpawnRooms.
			GenerateSpawnRooms(_questType == QuestMode.QuestType.CaptureTheFlag && (teamSpawnCount == 3 || teamSpawnCount == 4), teamSpawnCount, modeType, ref dungeonNodes, ref dungeonZones, out teamSpawnZoneIds);

			GenerateDungeonRooms(teamSpawnZoneIds.Length, requiredRooms, ref dungeonNodes, ref dungeonZones);

			// False means GeneratePassages could not join every zone to every spawn within its
			// four checks, so the whole layout is discarded and rebuilt.
			if (GeneratePassages(teamSpawnZoneIds, modeType, ref dungeonNodes, ref dungeonZones)) {
				break;
			}
		}

		// Runs before GenerateWalls, so at this point a door's neighbours are floor, door or still
		// empty.
		SetDoorConnections(ref dungeonNodes);

		// Walls are added only once the floor plan is final, because any empty cell touching floor
		// becomes a wall.
		GenerateWalls(ref dungeonNodes);

		// Objectives are placed before traps and items so they get first pick of fully clear
		// floor; IsNodeClearForOjbective would reject cells next to features placed later.
		if (_questType != QuestMode.QuestType.Null) {
			GenerateQuestObjectives(_questType, teamSpawnZoneIds, ref dungeonNodes, ref dungeonZones);
		}

		// Splits the 0 to 4 traps between gargoyle wall traps and floor spikes. Random.Range(0,
		// trapCount) excludes trapCount, so with 3 traps the wall share is 0 to 2 and the rest
		// become spikes; with 0 traps both shares are 0.
		int trapCount = UnityEngine.Random.Range(MinTraps, MaxTraps+1);
		int wallTrapCount = UnityEngine.Random.Range(0, trapCount);
		GenerateWallTraps(teamSpawnZoneIds, ref dungeonNodes, ref dungeonZones, wallTrapCount);
		trapCount -= wallTrapCount;
		GenerateSpearTraps(ref dungeonNodes, ref dungeonZones, trapCount);

		GenerateChests(_questType, teamSpawnZoneIds, ref dungeonNodes, ref dungeonZones);

		GenerateBreakables(_questType, teamSpawnZoneIds, ref dungeonNodes, ref dungeonZones);

		// Torches go last because they avoid walls next to any existing wall feature, such as a
		// gargoyle.
		GenerateTorches(teamSpawnZoneIds, ref dungeonNodes, ref dungeonZones);

		// Zone arrays can point at node objects the grid no longer holds, because the draft steps
		// clone nodes and later steps set features on grid nodes. Refreshing each entry with a
		// clone of the grid node at its indices makes the zones reflect the final types and
		// features.
		for (int i = 0; i < dungeonZones.Count; i++) {
			for (int j = 0; j < dungeonZones[i].nodes.Length; j++) {
				dungeonZones[i].nodes[j] = dungeonNodes[dungeonZones[i].nodes[j].indexX,dungeonZones[i].nodes[j].indexY].Clone();
			}
		}

		timer.Stop();
		UnityEngine.Debug.Log("<color=cyan> DUNGEON GENERATION COMPLETE - duration: " + timer.ElapsedMilliseconds + "ms</color>");
		// A slow generation also dumps the zone map as an error so the layout can be inspected.
		if (timer.ElapsedMilliseconds > 1000) {
			UnityEngine.Debug.LogError("Duration > 1000ms");
			DebugLogDungeonZones(dungeonNodes, true);
		}
		
		_dungeonData = new DungeonData{
			seed = seed,
			dungeonSettings = _dungeonSettings,
			teamCount = _teamCount,
			teamSpawnZoneId = teamSpawnZoneIds,
			questType = _questType,
			dungeonNodes = dungeonNodes,
			dungeonZones = dungeonZones.ToArray()
		};

		// Monsters are chosen after the whole layout, so their random draws cannot change the
		// layout for a given seed.
		GetDungeonMonsters(_dungeonData, ref usedMonsters);
	}

	/// <summary>
	/// Fixed arena: a wall ring on the outer rows and columns, floor on the 19 × 7 interior, every
	/// node in zone 0, and twelve torches on the walls.
	/// </summary>
	static DungeonNode[,] BuildStadium() {
		DungeonNode[,] dungeonNodes = new DungeonNode[DUNGEON_SIZE_X,DUNGEON_SIZE_Y];
		for (int x = 0; x < DUNGEON_SIZE_X; x++) {
			for (int y = 0; y < DUNGEON_SIZE_Y; y++) {

				DungeonNode.NodeType nodeType = DungeonNode.NodeType.Wall;

				// x 20 and y 8 are the last column and row, so only the border becomes wall: 133
				// floor cells and 56 wall cells.
				if (x > 0 && x != 20 && y > 0 && y != 8) nodeType = DungeonNode.NodeType.Floor;

				dungeonNodes[x,y] = new DungeonNode{
					nodeType = nodeType,
					indexX = x,
					indexY = y,
					zoneId = 0,
				};

				// The top and bottom walls get torches at x 3, 5, 14 and 16 (eight torches), and
				// the side walls get them at y 3 and 5 (four). All twelve are tied to zone 0.
				if (y == 0 || y == 8) {
					if (x == 3 || x == 5 || x == 14 || x == 16) {
						dungeonNodes[x,y].nodeFeatureType = DungeonNode.NodeFeatureType.Torch;
						dungeonNodes[x,y].featureAssociatedZoneId = 0;
					}
				} else if (y == 3 || y == 5) {
					if (x == 0 || x == 20) {
						dungeonNodes[x,y].nodeFeatureType = DungeonNode.NodeFeatureType.Torch;
						dungeonNodes[x,y].featureAssociatedZoneId = 0;
					}
				}
			}
		}

		UnityEngine.Debug.Log("DungeonCreator: Stadium Complete.");

		return dungeonNodes;
	}

	static DungeonNode[,] BuildGuardianArena() {
		return null;
	}

	/// <summary>
	/// Writes the two picks straight into the data's monster1 and monster2 fields through ref.
	/// </summary>
	public static void GetDungeonMonsters(DungeonData dungeonData, ref bool[][] usedMonsters) {
		GetDungeonMonsters(dungeonData.dungeonSettings, ref usedMonsters, ref dungeonData.monster1, ref dungeonData.monster2);
	}

	/// <summary>
	/// Picks two different monster types from the settings' common, uncommon and rare lists,
	/// weighted 70/20/10, and marks them in usedMonsters so later calls sharing the array avoid
	/// repeats. usedMonsters[0], [1] and [2] hold one used-flag per entry of the common, uncommon
	/// and rare lists.
	/// </summary>
	public static void GetDungeonMonsters(DungeonSettings dungeonSettings, ref bool[][] usedMonsters, ref Monster.MonsterType _monster1, ref Monster.MonsterType _monster2) {
		List<int> commonIndexes = new List<int>();
		List<int> uncommonIndexes = new List<int>();
		List<int> rareIndexes = new List<int>();

		// An empty outer array means there is no history, so one all-false flag row is created per
		// rarity.
		if (usedMonsters.GetLength(0) == 0) {
			usedMonsters = new bool[3][];
			usedMonsters[0] = new bool[dungeonSettings.Monsters_Common.Length];
			usedMonsters[1] = new bool[dungeonSettings.Monsters_Uncommon.Length];
			usedMonsters[2] = new bool[dungeonSettings.Monsters_Rare.Length];
		}
		// Collects the indexes still unused in each rarity.
		commonIndexes = usedMonsters[0].ToList()
			.Select ((v, i) => new { Index = i, Value = v })
				.Where (p => !p.Value)
					.Select (p => p.Index).ToList();

		uncommonIndexes = usedMonsters[1].ToList()
			.Select ((v, i) => new { Index = i, Value = v })
				.Where (p => !p.Value)
					.Select (p => p.Index).ToList();

		rareIndexes = usedMonsters[2].ToList()
			.Select ((v, i) => new { Index = i, Value = v })
				.Where (p => !p.Value)
					.Select (p => p.Index).ToList();

		// When at most one unused monster is left across all rarities, each fully used rarity is
		// reset to all unused, so two picks become possible again.
		if (commonIndexes.Count + uncommonIndexes.Count + rareIndexes.Count <= 1) {
			if (commonIndexes.Count == 0) {
				usedMonsters[0] = new bool[dungeonSettings.Monsters_Common.Length];
				commonIndexes.Clear();
				commonIndexes = usedMonsters[0].ToList()
					.Select ((v, i) => new { Index = i, Value = v })
						.Where (p => !p.Value)
							.Select (p => p.Index).ToList();
			}
			if (uncommonIndexes.Count == 0) {
				usedMonsters[1] = new bool[dungeonSettings.Monsters_Uncommon.Length];
				uncommonIndexes.Clear();
				uncommonIndexes = usedMonsters[1].ToList()
					.Select ((v, i) => new { Index = i, Value = v })
						.Where (p => !p.Value)
							.Select (p => p.Index).ToList();
			}
			if (rareIndexes.Count == 0) {
				usedMonsters[2] = new bool[dungeonSettings.Monsters_Rare.Length];
				rareIndexes.Clear();
				rareIndexes = usedMonsters[2].ToList()
					.Select ((v, i) => new { Index = i, Value = v })
						.Where (p => !p.Value)
							.Select (p => p.Index).ToList();
			}
		}

		int i = 0;
		// The loop ends only after two picks. The threshold adjustments below send every roll to
		// some rarity that still has entries, as long as any rarity does.
		while (i < 2) {
			// A roll of 1-100 is compared with cumulative thresholds. By default 10 or below is
			// rare, 30 or below is uncommon, and anything higher is common; for example 7 gives
			// rare, 25 gives uncommon and 80 gives common.
			int randRarity = UnityEngine.Random.Range(1,101);
			int rareChance = 10;
			int uncommonChance = 20;
			int commonChance = 70;

			// Empty bands pass their share upward: with no uncommons left, rare covers 1-30, and
			// with no commons either it covers all 100.
			if (uncommonIndexes.Count == 0) rareChance += uncommonChance;

			if (uncommonIndexes.Count == 0 && commonIndexes.Count == 0) rareChance += commonChance;

			if(rareIndexes.Count > 0 && randRarity <= rareChance) {
				int rand = UnityEngine.Random.Range(0,rareIndexes.Count);
				usedMonsters[2][rareIndexes[rand]] = true;
				if (i == 0) {
					_monster1 = dungeonSettings.Monsters_Rare[rareIndexes[rand]];
				} else {
					_monster2 = dungeonSettings.Monsters_Rare[rareIndexes[rand]];
				}
				// Removing the pick from its list stops the second draw from choosing the same
				// monster.
				rareIndexes.RemoveAt(rand);
				i++;
			} else {
				// The uncommon threshold includes the rare share, so a roll that fell in an empty
				// rare band still lands here. With commons exhausted it covers the whole range.
				uncommonChance += rareChance;
				if (commonIndexes.Count == 0) uncommonChance += commonChance;

				if(uncommonIndexes.Count > 0 && randRarity <= uncommonChance) {
					int rand = UnityEngine.Random.Range(0,uncommonIndexes.Count);
					usedMonsters[1][uncommonIndexes[rand]] = true;
					if (i == 0) {
						_monster1 = dungeonSettings.Monsters_Uncommon[uncommonIndexes[rand]];
					} else {
						_monster2 = dungeonSettings.Monsters_Uncommon[uncommonIndexes[rand]];
					}
					uncommonIndexes.RemoveAt(rand);
					i++;
				} else {
					// The common threshold is at least 70 + 10 + 30 = 110, so any roll not taken
					// above picks a common if one is left.
					commonChance += rareChance;
					commonChance += uncommonChance;

					if(commonIndexes.Count > 0 && randRarity <= commonChance) {
						int rand = UnityEngine.Random.Range(0,commonIndexes.Count);
						usedMonsters[0][commonIndexes[rand]] = true;
						if (i == 0) {
							_monster1 = dungeonSettings.Monsters_Common[commonIndexes[rand]];
						} else {
							_monster2 = dungeonSettings.Monsters_Common[commonIndexes[rand]];
						}
						commonIndexes.RemoveAt(rand);
						i++;
					}
				}
			}
		}
		UnityEngine.Debug.Log("monster1: " + _monster1 + "  monster2: " + _monster2);
	}

	/// <summary>
	/// Places one 2x2 floor room per team as that team's spawn zone, choosing its minimum-x,
	/// minimum-y cell from fixed candidate points. Each zone gets the next zone id, and its nodes
	/// are the same objects written into the grid.
	/// </summary>
	static void GenerateSpawnRooms(bool _useTriPoints, int _teamCount, GameMode.ModeType modeType, ref DungeonNode[,] _currentDungeonNodes, ref List<DungeonZone> _currentZones, out int[] _teamSpawnZoneIds) {
		// Candidate points with rounding worked out: A (1,1), B (1,6), the right pair (18,1) and
		// (18,6), C (10,6), D (5,1), TriE (15 + 21 % 4 - 1, 1) = (15,1), TriF (10,1), TriG (5,6),
		// TriH (15,6). Quad I-L are (4,6), (8,6), (12,6), (16,6), and M-P use the same x at y 1. A
		// room at (18,6) covers x 18-19 and y 6-7, the edge of the padded area.
		Vector2 topLeftA = new Vector2(1,1);
		Vector2 topLeftB = new Vector2(1,6);
		Vector2 topRightA = new Vector3(18,1);
		Vector2 topRightB = new Vector2(18,6);
		Vector2 topMiddleC = new Vector2(Mathf.Ceil(9.5f),6);
		Vector2 topMiddleD = new Vector2(Mathf.Floor(5.25f),1);
		Vector2 topMiddleTriE = new Vector2(Mathf.Floor(15.75f)+(DUNGEON_SIZE_X%4)-1,1);
		Vector2 topMiddleTriF = new Vector2(Mathf.Ceil(9.5f),1);
		Vector2 topMiddleTriG = new Vector2(Mathf.Floor(5.25f),6);
		Vector2 topMiddleTriH = new Vector2(Mathf.Floor(15.75f),6);
		Vector2 topMiddleQuadI = new Vector2(Mathf.Floor(4.2f),6);
		Vector2 topMiddleQuadJ = new Vector2(Mathf.Floor(8.4f),6);
		Vector2 topMiddleQuadK = new Vector2(Mathf.Floor(12.6f),6);
		Vector2 topMiddleQuadL = new Vector2(Mathf.Floor(16.8f),6);
		Vector2 topMiddleQuadM = new Vector2(Mathf.Floor(4.2f),1);
		Vector2 topMiddleQuadN = new Vector2(Mathf.Floor(8.4f),1);
		Vector2 topMiddleQuadO = new Vector2(Mathf.Floor(12.6f),1);
		Vector2 topMiddleQuadP = new Vector2(Mathf.Floor(16.8f),1);

		int topPointsCount = (_teamCount == 1 ? 10 : _teamCount);

		List<List<Vector3>> topPoints = new List<List<Vector3>>();

		// A single team picks from all ten candidates.
		if (_teamCount == 1) {
			topPoints.Add(new List<Vector3>());
			topPoints[0].Add(topLeftA);
			topPoints[0].Add(topLeftB);
			topPoints[0].Add(topRightA);
			topPoints[0].Add(topRightB);
			topPoints[0].Add(topMiddleC);
			topPoints[0].Add(topMiddleD);
			topPoints[0].Add(topMiddleTriE);
			topPoints[0].Add(topMiddleTriF);
			topPoints[0].Add(topMiddleTriG);
			topPoints[0].Add(topMiddleTriH);
		} else if (_teamCount == 2) {
			// Gauntlet gives each team its own list holding one of two distinct random candidates.
			// Otherwise team 0 gets the x 1 pair and team 1 gets the x 18 pair.
			if (modeType == GameMode.ModeType.Gauntlet) {
				List<Vector3> topP = new List<Vector3>();
				topP.Add(topLeftA);
				topP.Add(topLeftB);
				topP.Add(topRightA);
				topP.Add(topRightB);
				topP.Add(topMiddleC);
				topP.Add(topMiddleD);
				topP.Add(topMiddleTriE);
				topP.Add(topMiddleTriF);
				topP.Add(topMiddleTriG);
				topP.Add(topMiddleTriH);
				int rand = UnityEngine.Random.Range(0,topP.Count);
				topPoints.Add(new List<Vector3>());
				topPoints[0].Add(topP[rand]);
				topP.RemoveAt(rand);
				int rand2 = UnityEngine.Random.Range(0,topP.Count);
				topPoints.Add(new List<Vector3>());
				topPoints[1].Add(topP[rand2]);
			} else {
				topPoints.Add(new List<Vector3>());
				topPoints[0].Add(topLeftA);
				topPoints[0].Add(topLeftB);
				topPoints.Add(new List<Vector3>());
				topPoints[1].Add(topRightA);
				topPoints[1].Add(topRightB);
			}
		} else if (_teamCount == 3) {
			// The coin flip picks one of two zigzags along x 5, 10 and 15: (5,6), (10,1), (15,6)
			// or (5,1), (10,6), (15,1). All teams share the same three points.
			if (_useTriPoints) {
				bool rand = UnityEngine.Random.Range(0,2) == 0;
				Vector3 triEGH = rand ? topMiddleTriG : topMiddleD;
				Vector3 triFIJ = rand ? topMiddleTriF : topMiddleC;
				Vector3 triDGH = rand ? topMiddleTriH : topMiddleTriE;
				for (int b = 0; b < _teamCount; b++) {
					topPoints.Add(new List<Vector3>());
					topPoints[b].Add(triEGH);
					topPoints[b].Add(triFIJ);
					topPoints[b].Add(triDGH);
				}
			} else {
				for (int b = 0; b < _teamCount; b++) {
					topPoints.Add(new List<Vector3>());
					topPoints[b].Add(topLeftA);
					topPoints[b].Add(topLeftB);
					topPoints[b].Add(topRightA);
					topPoints[b].Add(topRightB);
				}
			}
		} else if (_teamCount == 4) {
			// The same idea for four teams along x 4, 8, 12 and 16: either (4,6), (8,1), (12,6),
			// (16,1) or (4,1), (8,6), (12,1), (16,6).
			if (_useTriPoints) {
				bool rand = UnityEngine.Random.Range(0,2) == 0;
				Vector3 quadIMNO = rand ? topMiddleQuadI : topMiddleQuadM;
				Vector3 quadJNOP = rand ? topMiddleQuadN : topMiddleQuadJ;
				Vector3 quadKLOP = rand ? topMiddleQuadK : topMiddleQuadO;
				Vector3 quadLKPO = rand ? topMiddleQuadP : topMiddleQuadL;
				for (int b = 0; b < _teamCount; b++) {
					topPoints.Add(new List<Vector3>());
					topPoints[b].Add(quadIMNO);
					topPoints[b].Add(quadJNOP);
					topPoints[b].Add(quadKLOP);
					topPoints[b].Add(quadLKPO);
				}
			} else {
				for (int b = 0; b < _teamCount; b++) {
					topPoints.Add(new List<Vector3>());
					topPoints[b].Add(topLeftA);
					topPoints[b].Add(topLeftB);
					topPoints[b].Add(topRightA);
					topPoints[b].Add(topRightB);
				}
			}
		}

		// Team counts other than 1 to 4 leave topPoints empty, so no spawn zone is made.
		_teamSpawnZoneIds = new int[topPoints.Count];

		for (int i = 0; i < topPoints.Count; i++) {
			// A spawn zone's id is its position in the zone list.
			_teamSpawnZoneIds[i] = _currentZones.Count;

			int index = UnityEngine.Random.Range(0,topPoints[i].Count);
			Vector2 randTopCorner = topPoints[i][index];

			DungeonNode[] topCornerNodes = new DungeonNode[4];
			int topCornerIndex = 0;
			// Cells are filled x-major: (x,y), (x,y+1), (x+1,y), (x+1,y+1).
			for (int x = (int)randTopCorner.x; x < (int)randTopCorner.x + 2; x++) {
				for (int y = (int)randTopCorner.y; y < (int)randTopCorner.y + 2; y++) {

					DungeonNode node = new DungeonNode{
						indexX = x,
						indexY = y,
						nodeType = DungeonNode.NodeType.Floor,
						zoneId = _currentZones.Count
					};
					
					_currentDungeonNodes[x,y] = topCornerNodes[topCornerIndex] = node;
					
					topCornerIndex++;
				}
			}
			
			DungeonZone.ZoneType zoneType = DungeonZone.ZoneType.TeamSpawn;
			
			DungeonZone zone = new DungeonZone{
				zoneId = _currentZones.Count,
				nodes = topCornerNodes,
				zoneType = zoneType
			};
			
			_currentZones.Add(zone);

			// Except with two teams, where each team has its own list, the chosen index is removed
			// from every team's list so no two teams share a point. The lists are identical, so
			// the same index names the same point in each.
			if (_teamCount != 2) {
				for (int j = 0; j < topPoints.Count; j++) {
					topPoints[j].RemoveAt(index);
				}
			}
		}
	}

	/// <summary>
	/// Adds random rectangular Room zones to draft copies of the grid and zone list, and writes the
	/// drafts back only at the end. A room is rejected if any of its cells would leave the padded
	/// grid or have floor among its 8 neighbours, which keeps at least one empty cell between rooms
	/// for walls and passages.
	/// </summary>
	static void GenerateDungeonRooms(int teamCount, int minRequiredRooms, ref DungeonNode[,] _currentDungeonNodes, ref List<DungeonZone> _currentZones) {
		int roomsSpawnedCount = 0;
		int minRoomSize = 3;
		int maxRoomSize = 7;
		int retryCount = 0;

		// Once the required rooms exist, each rejected extra room costs one of these 1000 retries,
		// and the loop ends when they run out.
		int initialRetryDat = 1000;
		int retryDat = initialRetryDat;

		// The drafts start as copies, the zone list shallowly and the grid with every node cloned,
		// so the caller's grid is untouched until the end.
		List<DungeonZone> currentZonesDraft = new List<DungeonZone>(_currentZones);

		DungeonNode[,] currentDungeonNodesDraft = new DungeonNode[DUNGEON_SIZE_X,DUNGEON_SIZE_Y];
		for (int x = 0; x < DUNGEON_SIZE_X; x++) {
			for (int y = 0; y < DUNGEON_SIZE_Y; y++) {
				currentDungeonNodesDraft[x,y] = _currentDungeonNodes[x,y].Clone();
			}
		}

		List<List<Vector2>> currentGenerationNodeIndexes = new List<List<Vector2>>();
		currentGenerationNodeIndexes.Add(new List<Vector2>());

		// Runs while required rooms are still missing, or while retries remain once they exist.
		while(true) {
			if (roomsSpawnedCount < minRequiredRooms) {
				//continue until we have the required rooms
			} else if (roomsSpawnedCount >= minRequiredRooms && retryDat > 0) {
				//once we have the required rooms, keep trying to add more until the retries run out.
			} else {
				break;
			}

			// room is (xStart, xEnd, yStart, yEnd), with exclusive ends in the loops below.
			Vector4 room = GenerateRoom(minRoomSize, maxRoomSize);
			Vector4 indent = GenerateRoomIndent(room);

			bool isNeighbourClear = false;
			bool didBreak = false;
			for (int x = (int)room.x; x < (int)room.y; x++) {
				for (int y = (int)room.z; y < (int)room.w; y++) {

					// Cells inside the indent are skipped only for extra rooms, so required rooms
					// are always full rectangles.
					if (!IsPointInZone(new Vector2(x,y), indent) || roomsSpawnedCount < minRequiredRooms) {
						// isNeighbourClear is set on a collision, meaning a floor among the 8
						// neighbours or a cell outside the padded grid. Otherwise the cell is
						// recorded for this room.
						if (IsNeighbourNodeFloor(currentDungeonNodesDraft, x,y) || !IsPointInDungeonGrid(x,y, true)) {
							isNeighbourClear = true;
							x = (int)room.y;
							y = (int)room.w;
						}else{
							currentGenerationNodeIndexes[roomsSpawnedCount].Add(new Vector2(x,y));
						}
					}

					// A collision while required rooms are still missing throws away every room
					// placed so far and reclones the drafts from the input, restarting with full
					// retries. retryCount counts these restarts for the log.
					if (isNeighbourClear && roomsSpawnedCount < minRequiredRooms) {
						isNeighbourClear = false;
						didBreak = true;
						retryCount++;
						retryDat = initialRetryDat;
						roomsSpawnedCount = 0;
						currentGenerationNodeIndexes.Clear();
						currentGenerationNodeIndexes = new List<List<Vector2>>();
						currentGenerationNodeIndexes.Add(new List<Vector2>());
						currentZonesDraft.Clear();
						currentZonesDraft = new List<DungeonZone>(_currentZones);
						currentDungeonNodesDraft = new DungeonNode[DUNGEON_SIZE_X,DUNGEON_SIZE_Y];
						for (int xx = 0; xx < DUNGEON_SIZE_X; xx++) {
							for (int yy = 0; yy < DUNGEON_SIZE_Y; yy++) {
								currentDungeonNodesDraft[xx,yy] = _currentDungeonNodes[xx,yy].Clone();
							}
						}
						room = GenerateRoom(minRoomSize, maxRoomSize);
						indent = GenerateRoomIndent(room);
						x = (int)room.y;
						y = (int)room.w;
						break;
					}else if (isNeighbourClear && roomsSpawnedCount >= minRequiredRooms && retryDat > 0) {
						isNeighbourClear = false;
						didBreak = true;
						retryDat--;
						currentGenerationNodeIndexes[roomsSpawnedCount].Clear();
						room = GenerateRoom(minRoomSize, maxRoomSize);
						indent = GenerateRoomIndent(room);
						x = (int)room.y;
						y = (int)room.w;
					}
				}
			}
			// Commits the room only if no cell collided. Its recorded cells become floor nodes in
			// the draft grid with the next zone id, and a new cell list is opened for the next
			// room.
			if (!isNeighbourClear && !didBreak) {
				DungeonNode[] currentGenerationNodes = new DungeonNode[currentGenerationNodeIndexes[roomsSpawnedCount].Count];
				for (int i = 0; i < currentGenerationNodeIndexes[roomsSpawnedCount].Count; i++) {
					DungeonNode node = new DungeonNode{
						indexX = (int)currentGenerationNodeIndexes[roomsSpawnedCount][i].x,
						indexY = (int)currentGenerationNodeIndexes[roomsSpawnedCount][i].y,
						nodeType = DungeonNode.NodeType.Floor,
						zoneId = currentZonesDraft.Count
					};
					currentGenerationNodes[i] =	currentDungeonNodesDraft[(int)currentGenerationNodeIndexes[roomsSpawnedCount][i].x,(int)currentGenerationNodeIndexes[roomsSpawnedCount][i].y] = node;
				}

				if (currentGenerationNodes.Length > 0) {
					DungeonZone zone = new DungeonZone{
						zoneId = currentZonesDraft.Count,
						nodes = currentGenerationNodes,
						zoneType = DungeonZone.ZoneType.Room
					};

					currentZonesDraft.Add(zone);
				}
				currentGenerationNodeIndexes.Add(new List<Vector2>());
				// roomsSpawnedCount is the index of the open cell list, which equals the number of
				// committed room attempts.
				roomsSpawnedCount = currentGenerationNodeIndexes.Count - 1;
			}
		}

		_currentDungeonNodes = currentDungeonNodesDraft;
		_currentZones = currentZonesDraft;

		UnityEngine.Debug.Log("retryCount: " + retryCount + "  roomsSpawnedCount: " + roomsSpawnedCount + "  _currentZones: " + _currentZones.Count + "  teamCount: " + teamCount);
	}

	/// <summary>
	/// Connects zones by carving straight corridors, with at most one turn, from each zone's edge
	/// until they reach another zone's floor, working on drafts of the grid and zone list.
	/// Corridors of 4 cells or fewer join the zone they reach; longer ones become new Passage zones
	/// linked to both ends. After every zone has had a try, it checks that each zone reaches every
	/// spawn and starts over if not; it returns false after four failed checks, and otherwise
	/// merges the drafts into the caller's grid and zones.
	/// </summary>
	static bool GeneratePassages(int[] _teamSpawnZoneIds, GameMode.ModeType _modeType, ref DungeonNode[,] _currentDungeonNodes, ref List<DungeonZone> _currentZones) {
		int currentZoneCounter = 0;

		List<DungeonZone> newZonesDraft = new List<DungeonZone>();
		for (int i = 0; i < _currentZones.Count; i++) {
			newZonesDraft.Add(new DungeonZone());
		}

		// Corridor cells go into this cloned grid. The edge cells below are still found on the
		// caller's grid, so they ignore corridors carved earlier in this pass.
		DungeonNode[,] currentDungeonNodesDrafts = new DungeonNode[_currentDungeonNodes.GetLength(0),_currentDungeonNodes.GetLength(1)];
		for (int x = 0; x < currentDungeonNodesDrafts.GetLength(0); x++) {
			for (int y = 0; y < currentDungeonNodesDrafts.GetLength(1); y++) {
				currentDungeonNodesDrafts[x,y] = _currentDungeonNodes[x,y].Clone();
			}
		}

		// Number of failed connectivity checks allowed before giving up.
		int failsafe = 4;
		while (currentZoneCounter < _currentZones.Count) {

			List<DungeonNode> clearNodes = new List<DungeonNode>();
			List<List<Direction>> clearDirections = new List<List<Direction>>();
			// An edge node is one with an empty orthogonal neighbour inside the padded grid, and
			// each keeps its list of such directions.
			for (int i = 0; i < _currentZones[currentZoneCounter].nodes.Length; i++) {
				List<Direction> nodeClearDirections = new List<Direction>();
				for (int x = -1; x <= 1; x++) {
					for (int y = -1; y <= 1; y++) {
						if (x == 0 && y == 0) continue;
						if (Mathf.Abs(x) != Mathf.Abs(y)) {
							DungeonNode zoneNode = _currentZones[currentZoneCounter].nodes[i];
							int pointX = zoneNode.indexX + x;
							int pointY = zoneNode.indexY + y;
							if (IsPointInDungeonGrid(pointX, pointY, true) && _currentDungeonNodes[pointX, pointY].nodeType == DungeonNode.NodeType.Empty) {
								nodeClearDirections.Add(DirectionHelper.PointToDirection(x,y));
							}
						}
					}
				}

				if (nodeClearDirections.Count > 0) {
					clearDirections.Add(nodeClearDirections);
					clearNodes.Add(_currentZones[currentZoneCounter].nodes[i]);
				}
			}

			List<Vector2> newPassageNodeIndexes = new List<Vector2>();
			// Up to 1000 attempts. Each starts from a random edge node and tries its directions in
			// order until one yields a corridor.
			int retryCount = 1000;
			while (retryCount > 0 && clearNodes.Count > 0) {
				List<DungeonNode> clearNodesClone = new List<DungeonNode>();
				clearNodesClone.AddRange(clearNodes);
				if (clearNodesClone.Count > 0) {
					newPassageNodeIndexes.Clear();
					int randNodeIndex = UnityEngine.Random.Range(0,clearNodesClone.Count);

					int zoneHitId = -1;
					for (int i = 0; i < clearDirections[randNodeIndex].Count; i++) {
						bool hasForcedTurn = false;
						Direction dir = clearDirections[randNodeIndex][i];
						Vector2 point = DirectionHelper.DirectionToPoint(dir);
						int pointX = clearNodesClone[randNodeIndex].indexX;
						int pointY = clearNodesClone[randNodeIndex].indexY;
						int increment = 1;
						int currentPassageNodeX = pointX + (int)point.x*increment;
						int currentPassageNodeY = pointY + (int)point.y*increment;
						// Walks outward one cell per step. increment is the distance from the
						// origin of the current straight segment.
						while (true) {
							// After the first corridor cell, each step has a 1 in 8 chance of
							// making the single allowed turn, but only where the current cell
							// touches no floor or door.
							if (newPassageNodeIndexes.Count > 0 && !hasForcedTurn) {
								if (UnityEngine.Random.Range(0,8) == 0) {
									if (!IsNeighbourNodeFloor(currentDungeonNodesDrafts, currentPassageNodeX, currentPassageNodeY) && !IsNeighbourNodeDoor(currentDungeonNodesDrafts, currentPassageNodeX, currentPassageNodeY)) {
										dir = DirectionHelper.RandomTurnDirection(dir);
										point = DirectionHelper.DirectionToPoint(dir);
										pointX = currentPassageNodeX;
										pointY = currentPassageNodeY;
										increment = 1;
										hasForcedTurn = true;
									}
								}
							}

							currentPassageNodeX = pointX + (int)point.x*increment;
							currentPassageNodeY = pointY + (int)point.y*increment;

							// Leaving the padded grid abandons this direction.
							if (!IsPointInDungeonGrid(currentPassageNodeX, currentPassageNodeY)) {
								newPassageNodeIndexes.Clear();
								break;
							}

							DungeonNode currentDungonNodeLoop = currentDungeonNodesDrafts[currentPassageNodeX, currentPassageNodeY];
							if (currentDungonNodeLoop.nodeType == DungeonNode.NodeType.Empty) {
								// An empty cell is kept only if the two cells beside it, across
								// the direction of travel, are not floor or door, so corridors
								// never run alongside rooms or other corridors.
								if (IsPointClearForPassage(currentDungeonNodesDrafts, dir, currentPassageNodeX, currentPassageNodeY)) {
									newPassageNodeIndexes.Add(new Vector2(currentPassageNodeX, currentPassageNodeY));
									increment++;
								} else {
									newPassageNodeIndexes.Clear();
									break;
								}
							} else {
								// Reaching floor ends the walk at that zone. The corridor is
								// dropped if that zone is a team spawn, so corridors can start
								// from spawns but never end in one.
								if (currentDungonNodeLoop.nodeType == DungeonNode.NodeType.Floor) {

									//spawn the passage into the existing zone
									zoneHitId = currentDungonNodeLoop.zoneId;
									for (int d = 0; d < _teamSpawnZoneIds.Length; d++) {
										if (_teamSpawnZoneIds[d] == zoneHitId) {
											newPassageNodeIndexes.Clear();
										}
									}

									// In Gauntlet a corridor is also dropped when the zone it
									// reaches is already connected, in the draft, to a spawn zone.
									if (_modeType == GameMode.ModeType.Gauntlet) {
										int[] connectedTeamsZoneIds = newZonesDraft[zoneHitId].connectedZoneIds.ToArray();
										for (int d = 0; d < connectedTeamsZoneIds.Length; d++) {
											for (int f = 0; f < _teamSpawnZoneIds.Length; f++) {
												if (connectedTeamsZoneIds[d] == _teamSpawnZoneIds[f]) {
													newPassageNodeIndexes.Clear();
												}
											}
										}
									}

									break;
								} else if (currentDungonNodeLoop.nodeType == DungeonNode.NodeType.Wall || currentDungonNodeLoop.nodeType == DungeonNode.NodeType.Door) {
									newPassageNodeIndexes.Clear();
									break;
								}
							}
						}
						if (newPassageNodeIndexes.Count > 0) {
							break;
						}
					}

					// Commits the first corridor found and stops trying for this zone.
					if (newPassageNodeIndexes.Count > 0) {
						List<DungeonNode> newPassagesNodes = new List<DungeonNode>();
						int minNewPassageSize = 4;
						int thisZoneId = newZonesDraft.Count;
						// Corridors of 4 cells or fewer are absorbed into the zone they reached,
						// and their nodes are added after the nodes that zone already gained in
						// this pass.
						if (newPassageNodeIndexes.Count <= minNewPassageSize) {
							if(newZonesDraft[zoneHitId].nodes.Length > 0) {
								newPassagesNodes.AddRange(newZonesDraft[zoneHitId].nodes);
							}
							thisZoneId = zoneHitId;
						} 

						for (int c = 0; c < newPassageNodeIndexes.Count; c++) {
							// The first cell is always a door, and a long corridor also gets a
							// door at its far end. A 3-cell corridor is door, floor, floor; a
							// 6-cell one is door, four floors, door.
							DungeonNode.NodeType passageNewType = (newPassageNodeIndexes.Count > minNewPassageSize && c == newPassageNodeIndexes.Count-1) || c == 0 ? DungeonNode.NodeType.Door : DungeonNode.NodeType.Floor;
							currentDungeonNodesDrafts[(int)newPassageNodeIndexes[c].x,(int)newPassageNodeIndexes[c].y] = new DungeonNode{
								indexX = (int)newPassageNodeIndexes[c].x,
								indexY = (int)newPassageNodeIndexes[c].y,
								nodeType = passageNewType,
								zoneId = thisZoneId
							};
							newPassagesNodes.Add(currentDungeonNodesDrafts[(int)newPassageNodeIndexes[c].x,(int)newPassageNodeIndexes[c].y]);
						}

						// A short corridor links its source directly to the zone it reached. A
						// long one becomes a Passage zone with the next id and is linked to both
						// ends, with the ends joined only through the passage.
						if (newPassageNodeIndexes.Count <= minNewPassageSize) {
							newZonesDraft[zoneHitId].nodes = newPassagesNodes.ToArray();
							ConnectZones(currentZoneCounter, thisZoneId, ref newZonesDraft);
						} else {
							DungeonZone zone = new DungeonZone{
								zoneId = thisZoneId,
								nodes =  newPassagesNodes.ToArray(),
								zoneType = DungeonZone.ZoneType.Passage
							};

							newZonesDraft.Add(zone);

							ConnectZones(currentZoneCounter, thisZoneId, zoneHitId, ref newZonesDraft);
						}

						break;
					} else {
						clearNodesClone.RemoveAt(randNodeIndex);
						retryCount--;
					}
				}
			}

			currentZoneCounter++;

			//sometimes the dungeon is segmented into seperated parts, because of the random passage generation. 
			//so at the end of everything check if all the parts are connected, 
			//if they are not reset the generation, 
			//if its been reset 4 times then fail and regenerate the room layout.
			if (currentZoneCounter >= _currentZones.Count && failsafe > 0) {
				// For each team t, marks every zone reachable from its spawn by following
				// connectedZoneIds breadth first, setting connectedTeamZones[t]. Visited ids are
				// removed from the queue after each step, so cycles end.
				for (int t = 0; t < _teamSpawnZoneIds.Length; t++) {
					List<int> checkedConncectionIds = new List<int>();
					List<int> directList = new List<int>();
					directList.AddRange(newZonesDraft[_teamSpawnZoneIds[t]].connectedZoneIds);

					while (directList.Count > 0) {
						// The flag array is sized to the team count on a zone's first visit, and a
						// zone that is never reached keeps its original array.
						if (newZonesDraft[directList[0]].connectedTeamZones.Length != _teamSpawnZoneIds.Length) {
							newZonesDraft[directList[0]].connectedTeamZones = new bool[_teamSpawnZoneIds.Length];
						}
						newZonesDraft[directList[0]].connectedTeamZones[t] = true;
						checkedConncectionIds.Add(directList[0]);
						directList.AddRange(newZonesDraft[directList[0]].connectedZoneIds);
						directList.RemoveAt(0);
						for (int j = 0; j < checkedConncectionIds.Count; j++) {
							directList.RemoveAll(item => item == checkedConncectionIds[j]);
						}
					}
				}
			
				// A zone fails if any team's flag is false, or if its flags were never sized,
				// which means no team reached it.
				bool hadFails = false;
				for (int c = 0; c < newZonesDraft.Count; c++) {
					if (newZonesDraft[c].connectedTeamZones.Length > 0) {
						for (int d = 0; d < newZonesDraft[c].connectedTeamZones.Length; d++) {
							if (!newZonesDraft[c].connectedTeamZones[d]) {
								hadFails = true;
								break;
							}
						}
					} else {
						hadFails = true;
					}
				}

				// On failure, the drafts are rebuilt from the caller's untouched grid and zones,
				// and every zone tries again from the start.
				if (hadFails) {
					failsafe--;

					newZonesDraft.Clear();
					for (int i = 0; i < _currentZones.Count; i++) {
						newZonesDraft.Add(new DungeonZone());
					}
					currentDungeonNodesDrafts = new DungeonNode[_currentDungeonNodes.GetLength(0),_currentDungeonNodes.GetLength(1)];
					for (int x = 0; x < currentDungeonNodesDrafts.GetLength(0); x++) {
						for (int y = 0; y < currentDungeonNodesDrafts.GetLength(1); y++) {
							currentDungeonNodesDrafts[x,y] = _currentDungeonNodes[x,y].Clone();
						}
					}

					currentZoneCounter = 0;
				}
			}

			if (failsafe <= 0) {
				return false;
			}
		}

		// Draft entries past the original count are new Passage zones and are appended. For the
		// others, the nodes gained here are appended after the original nodes, and the draft's
		// connections replace the zone's.
		for (int i = 0; i < newZonesDraft.Count; i++) {
			if (_currentZones.Count <= i) {
				_currentZones.Add(newZonesDraft[i]);
			} else {
				int nodeCombinedLength = _currentZones[i].nodes.Length + newZonesDraft[i].nodes.Length;
				DungeonNode[] fullCombinedNodes = new DungeonNode[nodeCombinedLength];
				for (int j = 0; j < nodeCombinedLength; j++) {
					if (j < _currentZones[i].nodes.Length) {
						fullCombinedNodes[j] = _currentZones[i].nodes[j];
					} else {
						fullCombinedNodes[j] = newZonesDraft[i].nodes[j - _currentZones[i].nodes.Length];
					}
				}
				_currentZones[i].nodes = fullCombinedNodes;

				_currentZones[i].connectedZoneIds = newZonesDraft[i].connectedZoneIds;
			}
		}

		// The grid is replaced only after connectivity has passed.
		_currentDungeonNodes = currentDungeonNodesDrafts;

		return true;
	}

	/// <summary>
	/// Records on each door the zone id of an orthogonal neighbour, inside the padded grid, whose
	/// zone id differs from the door's. With several such neighbours the last one scanned wins, in
	/// the order (x-1,y), (x,y-1), (x,y+1), (x+1,y).
	/// </summary>
	static void SetDoorConnections(ref DungeonNode[,] _currentDungeonNodes) {
		for (int x = 0; x < _currentDungeonNodes.GetLength(0); x++) {
			for (int y = 0; y < _currentDungeonNodes.GetLength(1); y++) {
				if (_currentDungeonNodes[x,y].nodeType == DungeonNode.NodeType.Door) {
					for (int a = -1; a <= 1; a++) {
						for (int b = -1; b <= 1; b++) {
							if (a == 0 && b == 0) continue;
							if (Mathf.Abs(a) != Mathf.Abs(b) && IsPointInDungeonGrid(x+a,y+b)) {
								if (_currentDungeonNodes[x, y].zoneId != _currentDungeonNodes[x+a,y+b].zoneId) {
									_currentDungeonNodes[x,y].doorConnectionZoneId = _currentDungeonNodes[x+a,y+b].zoneId;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Turns every empty cell with a floor among its 8 neighbours into a wall, diagonals included,
	/// so rooms get closed corners. Doors do not count, and since only Floor is checked, walls made
	/// in this pass never create more walls and scan order does not matter.
	/// </summary>
	static void GenerateWalls(ref DungeonNode[,] _currentDungeonNodes) {
		for (int x = 0; x < _currentDungeonNodes.GetLength(0); x++) {
			for (int y = 0; y < _currentDungeonNodes.GetLength(1); y++) {
				if (_currentDungeonNodes[x,y].nodeType == DungeonNode.NodeType.Empty) {
					for (int i = -1; i <= 1; i++) {
						for (int j = -1; j <= 1; j++) {
							if (i == 0 && j == 0) continue;
							if (x+i >= 0 && x+i < _currentDungeonNodes.GetLength(0) && y+j >= 0 && y+j < _currentDungeonNodes.GetLength(1)) {
								if (_currentDungeonNodes[x+i,y+j].nodeType == DungeonNode.NodeType.Floor) {
									_currentDungeonNodes[x,y].nodeType = DungeonNode.NodeType.Wall;
									_currentDungeonNodes[x,y].indexX = x;
									_currentDungeonNodes[x,y].indexY = y;
								}
							}
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Places up to trapSpawnCount gargoyles on wall cells beside non-spawn zones, each tied to its
	/// zone's id through featureAssociatedZoneId. Spawn zones are skipped by list index, and the
	/// loop stops after 100 picks of zones with no usable wall.
	/// </summary>
	static void GenerateWallTraps(int[] _teamSpawnZoneIds, ref DungeonNode[,] dungeonNodes, ref List<DungeonZone> _currentZones, int trapSpawnCount) {
		List<DungeonZone> zones = new List<DungeonZone>();
		for (int i = 0; i < _currentZones.Count; i++) {
			bool safeSpawnZone = false;
			for (int j = 0; j < _teamSpawnZoneIds.Length; j++) {
				if (_teamSpawnZoneIds[j] == i) {
					safeSpawnZone = true;
					break;
				}
			}
			if (!safeSpawnZone) {
				zones.Add(_currentZones[i]);
			}
		}

		int retryCount = 100;

		while (trapSpawnCount > 0 && retryCount > 0 && zones.Count > 0) {
			int randZone = UnityEngine.Random.Range(0,zones.Count);

			List<DungeonNode> possibleNodes = new List<DungeonNode>();
			for (int i = 0; i < zones[randZone].nodes.Length; i++) {
				// Candidate walls are the orthogonal neighbours of each zone node, read from the
				// live grid so features placed earlier are seen.
				DungeonNode[,] neighbourNodes = GetNeighbourNodes(zones[randZone].nodes[i].indexX, zones[randZone].nodes[i].indexY, dungeonNodes);
				for (int j = 0; j < neighbourNodes.GetLength(0); j++) {
					for (int k = 0; k < neighbourNodes.GetLength(1); k++) {
						// These index pairs pick the orthogonal cells of the 3x3 block: [0,1] is
						// x-1, [2,1] is x+1, [1,0] is y-1 and [1,2] is y+1.
						if (j == 0 && k == 1 || j == 2 && k == 1 || j == 1 && k == 0 || j == 1 && k == 2) {
							if (neighbourNodes[j,k].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j,k].nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
								if (!IsNeighbourNodeDoor(dungeonNodes, neighbourNodes[j,k].indexX, neighbourNodes[j,k].indexY)) {

									// For a wall at x-1, the room node's cells at y+1 and y-1 must
									// be floor, and the wall's own y+1 and y-1 cells must be
									// featureless walls. The gargoyle therefore sits midway along
									// a straight wall of at least three cells facing open floor;
									// the other three branches are the same test rotated.
									if (j == 0 && k == 1) {
										if (neighbourNodes[j+1,k+1].nodeType == DungeonNode.NodeType.Floor && neighbourNodes[j+1,k-1].nodeType == DungeonNode.NodeType.Floor 
										    && neighbourNodes[j,k+1].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j,k+1].nodeFeatureType == DungeonNode.NodeFeatureType.Null
										    && neighbourNodes[j,k-1].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j,k-1].nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
											possibleNodes.Add(dungeonNodes[neighbourNodes[j,k].indexX, neighbourNodes[j,k].indexY]);
										}
									} else if (j == 2 && k == 1) {
										if (neighbourNodes[j-1,k+1].nodeType == DungeonNode.NodeType.Floor && neighbourNodes[j-1,k-1].nodeType == DungeonNode.NodeType.Floor 
										    && neighbourNodes[j,k+1].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j,k+1].nodeFeatureType == DungeonNode.NodeFeatureType.Null
										    && neighbourNodes[j,k-1].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j,k-1].nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
											possibleNodes.Add(dungeonNodes[neighbourNodes[j,k].indexX, neighbourNodes[j,k].indexY]);
										}
									} else if (j == 1 && k == 0) {
										if (neighbourNodes[j+1,k+1].nodeType == DungeonNode.NodeType.Floor && neighbourNodes[j-1,k+1].nodeType == DungeonNode.NodeType.Floor 
										    && neighbourNodes[j+1,k].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j+1,k].nodeFeatureType == DungeonNode.NodeFeatureType.Null
										    && neighbourNodes[j-1,k].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j-1,k].nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
											possibleNodes.Add(dungeonNodes[neighbourNodes[j,k].indexX, neighbourNodes[j,k].indexY]);
										}
									} else if (j == 1 && k == 2) {
										if (neighbourNodes[j+1,k-1].nodeType == DungeonNode.NodeType.Floor && neighbourNodes[j-1,k-1].nodeType == DungeonNode.NodeType.Floor 
										    && neighbourNodes[j+1,k].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j+1,k].nodeFeatureType == DungeonNode.NodeFeatureType.Null
										    && neighbourNodes[j-1,k].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[j-1,k].nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
										    possibleNodes.Add(dungeonNodes[neighbourNodes[j,k].indexX, neighbourNodes[j,k].indexY]);
									    }
									}
								}
							}
						}
					}
				}
			}

			// A success uses up one trap, while a zone with no candidate uses up one retry
			// instead.
			if (possibleNodes.Count > 0) {
				int randNode = UnityEngine.Random.Range(0, possibleNodes.Count);
				dungeonNodes[possibleNodes[randNode].indexX, possibleNodes[randNode].indexY].nodeFeatureType = DungeonNode.NodeFeatureType.Gargoyle;
				dungeonNodes[possibleNodes[randNode].indexX, possibleNodes[randNode].indexY].featureAssociatedZoneId = zones[randZone].zoneId;
				trapSpawnCount--;
			} else {
				retryCount--;
			}
		}
	}

	/// <summary>
	/// Scatters floor spikes over random zones that are not of type TeamSpawn. Each draw uses up
	/// one trap whether or not the zone had a free floor cell, so fewer spikes than requested can
	/// appear.
	/// </summary>
	static void GenerateSpearTraps(ref DungeonNode[,] dungeonNodes, ref List<DungeonZone> zones, int trapSpawnCount) {
		List<DungeonZone> zonesDraft = new List<DungeonZone>();
		for (int i = 0; i < zones.Count; i++) {
			if (zones[i].zoneType != DungeonZone.ZoneType.TeamSpawn) {
				zonesDraft.Add(zones[i]);
			}
		}
		while(trapSpawnCount > 0 && zonesDraft.Count > 0) {
			List<DungeonNode> possibleNodes = new List<DungeonNode>();
			DungeonZone randZone = zonesDraft[UnityEngine.Random.Range(0,zonesDraft.Count)];
			for (int j = 0; j < randZone.nodes.Length; j++) {
				// The zone entry is used only for its indices; the grid node is checked so that
				// features placed earlier count.
				DungeonNode currentNode = dungeonNodes[randZone.nodes[j].indexX, randZone.nodes[j].indexY];
				if (currentNode.nodeFeatureType == DungeonNode.NodeFeatureType.Null && currentNode.nodeType == DungeonNode.NodeType.Floor) {
					possibleNodes.Add(currentNode);
				}
			}
			if (possibleNodes.Count > 0) {
				DungeonNode finalNode = possibleNodes[UnityEngine.Random.Range(0, possibleNodes.Count)];
				dungeonNodes[finalNode.indexX,finalNode.indexY].nodeFeatureType = DungeonNode.NodeFeatureType.FloorSpikes;
			}
			trapSpawnCount--;
		}
	}

	/// <summary>
	/// Places quest features on the grid and sets hasObjective on the zones that receive them.
	/// </summary>
	static void GenerateQuestObjectives(QuestMode.QuestType questType, int[] teamSpawnZoneIds, ref DungeonNode[,] dungeonNodes, ref List<DungeonZone> zones) {
		if (questType == QuestMode.QuestType.CaptureTheFlag) {
			for (int i = 0; i < teamSpawnZoneIds.Length; i++) {
				DungeonZone spawnZone = zones[teamSpawnZoneIds[i]];
				spawnZone.hasObjective = true;

				// The centre is the rounded-down middle of the zone's bounding box. A 2x2 spawn at
				// (1,1) spans 1..2, giving Floor(1.5) = 1, so the flag goes on cell (1,1).
				DungeonNode centerNode = GetZoneCenterNode(spawnZone.nodes, dungeonNodes);

				// Teams past the fourth all get TeamFlag4.
				DungeonNode.NodeFeatureType flagType = DungeonNode.NodeFeatureType.TeamFlag1;
				if (i == 0) {
					flagType = DungeonNode.NodeFeatureType.TeamFlag1;
				} else if (i == 1) {
					flagType = DungeonNode.NodeFeatureType.TeamFlag2;
				} else if (i == 2) {
					flagType = DungeonNode.NodeFeatureType.TeamFlag3;
				} else {
					flagType = DungeonNode.NodeFeatureType.TeamFlag4;
				}
				dungeonNodes[centerNode.indexX,centerNode.indexY].nodeFeatureType = flagType;
				// 12 is half of DUNGEON_NODE_SPACING, so the flag is shifted half a cell on both
				// axes.
				dungeonNodes[centerNode.indexX,centerNode.indexY].featureOffsetPosition = new Vector2(12,12);
			}
		} else if (questType == QuestMode.QuestType.Race || questType == QuestMode.QuestType.Obelisk) {
			// Race and Obelisk objectives go only in Room zones, at most one per zone and three in
			// all.
			List<DungeonZone> eligibleZones = new List<DungeonZone>();
			List<int> eligibleZoneIds = new List<int>();
			for (int i = 0; i < zones.Count; i++) {
				if(zones[i].zoneType == DungeonZone.ZoneType.Room) {
					eligibleZones.Add(zones[i]);
					eligibleZoneIds.Add(i);
				}
			}

			int teamIndex = 0;
			int retries = 0;
			while (teamIndex < 3 && eligibleZones.Count > 0) {
				int zonesRand = UnityEngine.Random.Range(0,eligibleZones.Count);
				DungeonZone currentZone = eligibleZones[zonesRand];

				List<DungeonNode> clearNodes = new List<DungeonNode>();
				for (int i = 0; i < currentZone.nodes.Length; i++) {
					// A node qualifies only when it and all 8 of its neighbours are featureless
					// floor.
					if (IsNodeClearForOjbective(currentZone.nodes[i].indexX, currentZone.nodes[i].indexY, dungeonNodes)) {
						clearNodes.Add(currentZone.nodes[i]);
					}
				}

				if (clearNodes.Count > 0) {
					DungeonNode randNode = clearNodes[UnityEngine.Random.Range(0,clearNodes.Count)];

					DungeonNode.NodeFeatureType featureType = DungeonNode.NodeFeatureType.Obelisk;
					// Race numbers its three flags in placement order; Obelisk places the same
					// feature each time.
					if (questType == QuestMode.QuestType.Race) {
						featureType = DungeonNode.NodeFeatureType.RaceFlag1;
						if (teamIndex == 0) {
							featureType = DungeonNode.NodeFeatureType.RaceFlag1;
						} else if (teamIndex == 1) {
							featureType = DungeonNode.NodeFeatureType.RaceFlag2;
						} else if (teamIndex == 2) {
							featureType = DungeonNode.NodeFeatureType.RaceFlag3;
						}
					}
					UnityEngine.Debug.Log("featureType: " + featureType + "  node[" + randNode.indexX + ", " + randNode.indexY + "]");
					dungeonNodes[randNode.indexX, randNode.indexY].nodeFeatureType = featureType;
					eligibleZones.RemoveAt(zonesRand);
					currentZone.hasObjective = true;
					teamIndex++;
				} else if (clearNodes.Count == 0) {
					eligibleZones.RemoveAt(zonesRand);
					retries++;
				}
			}
			// Two or more dropped zones are logged with a zone map, even when all three objectives
			// were placed.
			if (retries >= 2) {
				UnityEngine.Debug.LogError("Failed spawn");
				DebugLogDungeonZones(dungeonNodes, false);
			}

			// If the rooms ran out before three objectives were placed, the zone map is logged as
			// an error and Debug.Break pauses the editor.
			if (teamIndex < 3 && eligibleZones.Count <= 0) {
				DebugLogDungeonZones(dungeonNodes, false);
				UnityEngine.Debug.LogError("There was not enough zones that were big enough for the flag objectives. U DIKHEAD FIX IT");
				UnityEngine.Debug.Break();
			}
		} else if (questType == QuestMode.QuestType.WitchesEye) {
			int witchesEyeType = UnityEngine.Random.Range(0, 3);
			UnityEngine.Debug.Log("witchesEyeType: " + witchesEyeType);
			witchesEyeType = 1;
			if (witchesEyeType == 0) {
				SetBreakableNodes(1, zones, ref dungeonNodes, true);
			} else if (witchesEyeType == 1) {
				SetChestNodes(1, zones, ref dungeonNodes, true);
			} else if (witchesEyeType == 2) {
				SetWitchesEyeAiSpawnNode(zones, ref dungeonNodes);
			}
		}
	}

	/// <summary>
	/// WitchesEye dungeons get exactly 2 regular chests, because Random.Range(2, 3) has an
	/// exclusive upper bound; other dungeons get 2 or 3.
	/// </summary>
	private static void GenerateChests(QuestMode.QuestType questType, int[] teamSpawnZoneIds, ref DungeonNode[,] dungeonNodes, ref List<DungeonZone> zones) {
		int maxRand = (questType == QuestMode.QuestType.WitchesEye ? 3 : 4);
		int chestCount = UnityEngine.Random.Range(2, maxRand);
		SetChestNodes(chestCount, zones, ref dungeonNodes);
	}

	/// <summary>
	/// Puts up to spawnCount chests in Room zones, at most one per zone, since a zone is removed
	/// once it gets one. The witches eye flag swaps in the WitchesEyeChest feature.
	/// </summary>
	private static void SetChestNodes(int spawnCount, List<DungeonZone> zones, ref DungeonNode[,] dungeonNodes, bool witchesEye = false) {
		List<DungeonZone> eligibleZones = new List<DungeonZone>();
		for (int i = 0; i < zones.Count; i++) {
			if(zones[i].zoneType == DungeonZone.ZoneType.Room) {
				eligibleZones.Add(zones[i]);
			}
		}

		int chestCount = 0;
		int failsafe = 300;
		while (chestCount < spawnCount && failsafe > 0 && eligibleZones.Count > 0) {
			int zoneIndex = UnityEngine.Random.Range(0,eligibleZones.Count);
			DungeonNode node = GetItemSpawnNode(dungeonNodes, eligibleZones[zoneIndex]);
			// The random featureless floor cell must also have a fully clear 3x3 around it. If
			// not, one of the 300 failures is used and the zone stays eligible.
			if (node != null && IsNodeClearForOjbective(node.indexX, node.indexY, dungeonNodes)) {
				if (witchesEye) {
					dungeonNodes[node.indexX, node.indexY].nodeFeatureType = DungeonNode.NodeFeatureType.WitchesEyeChest;
				} else {
					dungeonNodes[node.indexX, node.indexY].nodeFeatureType = DungeonNode.NodeFeatureType.Chest;
				}
				eligibleZones.RemoveAt(zoneIndex);
				chestCount++;
			} else {
				failsafe--;
			}
		}
		// Logged only when all 300 failures were spent in witches eye mode.
		if (failsafe == 0 && witchesEye) {
			UnityEngine.Debug.LogError("Couldn't place the witches eye in a chest. This is no good Morgan");
		}
	}

	static void GenerateBreakables(QuestMode.QuestType questType, int[] teamSpawnZoneIds, ref DungeonNode[,] dungeonNodes, ref List<DungeonZone> zones) {
		// Random.Range(3, 7) gives 3 to 6 breakables.
		int barrelCount = UnityEngine.Random.Range(3, 7);
		SetBreakableNodes(barrelCount, zones, ref dungeonNodes);
	}

	/// <summary>
	/// Puts breakables in Room zones. Unlike chests, a zone stays eligible after a success, so one
	/// room can get several.
	/// </summary>
	private static void SetBreakableNodes(int spawnCount, List<DungeonZone> zones, ref DungeonNode[,] dungeonNodes, bool witchesEye = false) {
		List<DungeonZone> eligibleZones = new List<DungeonZone>();
		for (int i = 0; i < zones.Count; i++) {
			if(zones[i].zoneType == DungeonZone.ZoneType.Room) {
				eligibleZones.Add(zones[i]);
			}
		}

		int barrelCount = 0;
		int failsafe = 300;
		while (barrelCount < spawnCount && failsafe > 0 && eligibleZones.Count > 0) {
			int zoneIndex = UnityEngine.Random.Range(0,eligibleZones.Count);
			DungeonNode node = GetItemSpawnNode(dungeonNodes, eligibleZones[zoneIndex]);
			// The cell must not touch a door, even diagonally, and must not sit between two walls
			// on either axis, so breakables never land beside a doorway or in a one-wide gap.
			if (node != null && !IsNeighbourNodeDoor(dungeonNodes, node.indexX, node.indexY) && !IsNodeInPassage(dungeonNodes, node.indexX, node.indexY)) {
				if (witchesEye) {
					dungeonNodes[node.indexX, node.indexY].nodeFeatureType = DungeonNode.NodeFeatureType.WitchesEyeBarrel;
				} else {
					dungeonNodes[node.indexX, node.indexY].nodeFeatureType = DungeonNode.NodeFeatureType.Breakable;
				}
				dungeonNodes[node.indexX, node.indexY].featureOffsetPosition = new Vector2(0,2);
				barrelCount++;
			} else {
				failsafe--;
			}
		}
	}

	/// <summary>
	/// Marks one random featureless floor cell in a Room zone as the AI spawn, picking random Room
	/// zones until GetItemSpawnNode finds a cell.
	/// </summary>
	static void SetWitchesEyeAiSpawnNode(List<DungeonZone> zones, ref DungeonNode[,] dungeonNodes) {
		List<DungeonZone> eligibleZones = new List<DungeonZone>();
		for (int i = 0; i < zones.Count; i++) {
			if(zones[i].zoneType == DungeonZone.ZoneType.Room) {
				eligibleZones.Add(zones[i]);
			}
		}

		while (eligibleZones.Count > 0) {
			int zoneIndex = UnityEngine.Random.Range(0,eligibleZones.Count);
			DungeonNode node = GetItemSpawnNode(dungeonNodes, eligibleZones[zoneIndex]);
			if (node != null) {
				dungeonNodes[node.indexX, node.indexY].nodeFeatureType = DungeonNode.NodeFeatureType.WitchesEyeAISpawn;
				break;
			}
		}
	}

	/// <summary>
	/// Adds wall torches zone by zone. With 1 chance in 10 the dungeon gets no torches at all.
	/// </summary>
	private static void GenerateTorches(int[] teamZoneIds, ref DungeonNode[,] dungeonNodes, ref List<DungeonZone> zones) {
		if (UnityEngine.Random.Range(0,10) == 0) {
			UnityEngine.Debug.Log("<color=black>Dark like my soul</color>");
			return;
		}
		
		for (int i = 0; i < zones.Count; i++) {
			List<DungeonNode> possibleTorchSpots = new List<DungeonNode>();

			// Only floor nodes propose torch spots. The zone entries' own type is read here, while
			// the walls around them come from the grid.
			for (int j = 0; j < zones[i].nodes.Length; j++) {
				if (zones[i].nodes[j].nodeType == DungeonNode.NodeType.Floor) {
					DungeonNode[,] neighbourNodes = GetNeighbourNodes(zones[i].nodes[j].indexX, zones[i].nodes[j].indexY, dungeonNodes);
					for (int z = 0; z < neighbourNodes.GetLength(0); z++) {
						for (int s = 0; s < neighbourNodes.GetLength(1); s++) {
							// Index sums of 1 or 3 are exactly the four orthogonal cells [0,1],
							// [1,0], [1,2] and [2,1]; every other cell of the block is skipped.
							if (z+s != 1 && z+s != 3 || z == 1 && s == 1) continue;

							if(neighbourNodes[z,s] != null && neighbourNodes[z,s].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[z,s].nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
								// The floor node must have no door in its 3x3 except on its own
								// row, so a door at x-1 or x+1 does not block the spot, but one at
								// y±1 or on a diagonal does.
								if (IsPointClearFromDoors(zones[i].nodes[j].indexX, zones[i].nodes[j].indexY, dungeonNodes)) {
								possibleTorchSpots.Add(neighbourNodes[z,s]);
								}
							}
						}
					}
				}
			}

			if (possibleTorchSpots.Count > 0) {
				int randomTorchCount = 0;
				int spawnAttempts = 0;

				bool isTeamSpawn = false;
				for (int j = 0; j < teamZoneIds.Length; j++) {
					if (i == teamZoneIds[j]) {
						isTeamSpawn = true;
						break;
					}
				}

				// The torch count starts at 0 and loses 1 for a zone with an objective. With 5
				// chances in 6, non-spawn zones then gain 1 (fewer than 8 spots) or 2, so spawn
				// zones get none; a room with 10 spots and no objective gets 2, or 1 with an
				// objective.
				if (zones[i].hasObjective) randomTorchCount--;

				if (UnityEngine.Random.Range(0,6) != 0 && !isTeamSpawn) {
					if (possibleTorchSpots.Count < 8) {
						randomTorchCount++;
					} else {
						randomTorchCount+=2;
					}
				}

				// Placement stops at the count or when spots run out, and a count of zero or less
				// places nothing.
				while (spawnAttempts < randomTorchCount && possibleTorchSpots.Count > 0) {
					int rand = UnityEngine.Random.Range(0,possibleTorchSpots.Count);
					DungeonNode[,] neighbourNodes = GetNeighbourNodes(possibleTorchSpots[rand].indexX, possibleTorchSpots[rand].indexY, dungeonNodes);
					bool nodeIsNearFeature = false;
					// A spot is rejected if any wall in its 3x3, itself included, already has a
					// feature, so torches never sit next to gargoyles or other torches.
					for (int z = 0; z < neighbourNodes.GetLength(0); z++) {
						for (int s = 0; s < neighbourNodes.GetLength(1); s++) {
							if (neighbourNodes[z,s] != null && neighbourNodes[z,s].nodeType == DungeonNode.NodeType.Wall && neighbourNodes[z,s].nodeFeatureType != DungeonNode.NodeFeatureType.Null) {
								nodeIsNearFeature = true;
								z = neighbourNodes.GetLength(0);
								s = neighbourNodes.GetLength(1);
							}
						}
					}
					// The spot is removed either way. A wall proposed by two floor nodes can be
					// drawn twice, but once it has a torch the check above rejects it.
					if (nodeIsNearFeature) {
						possibleTorchSpots.RemoveAt(rand);
					} else {
						dungeonNodes[possibleTorchSpots[rand].indexX, possibleTorchSpots[rand].indexY].nodeFeatureType = DungeonNode.NodeFeatureType.Torch;
						dungeonNodes[possibleTorchSpots[rand].indexX, possibleTorchSpots[rand].indexY].featureAssociatedZoneId = i;
						possibleTorchSpots.RemoveAt(rand);
						spawnAttempts++;
					}
				}
			}
		}
	}

	/// <summary>
	/// Returns a random featureless floor cell of the zone, looked up on the grid by the zone
	/// nodes' indices, or null when there is none.
	/// </summary>
	private static DungeonNode GetItemSpawnNode(DungeonNode[,] dungeonNodes, DungeonZone zone) {
		List<DungeonNode> possibleNodes = new List<DungeonNode>();
		for (int i = 0; i < zone.nodes.Length; i++) {
			DungeonNode node = dungeonNodes[zone.nodes[i].indexX,zone.nodes[i].indexY];
			if (node.nodeType == DungeonNode.NodeType.Floor && node.nodeFeatureType == DungeonNode.NodeFeatureType.Null) {
				possibleNodes.Add(node);
			}
		}

		if (possibleNodes.Count > 0) {
			return possibleNodes[UnityEngine.Random.Range(0,possibleNodes.Count)];
		}
		return null;
	}

	/// <summary>
	/// Direct link: adds each zone to the other's connectedZoneIds.
	/// </summary>
	static void ConnectZones(int fromZoneId, int tooZoneId, ref List<DungeonZone> _zones) {
		ConnectZones(fromZoneId, tooZoneId, tooZoneId, ref _zones);
	}
	
	/// <summary>
	/// Links from and too through currentZoneId, as from↔current and current↔too, with no direct
	/// from–too entry, so the connectivity walk in GeneratePassages reaches the far zone through
	/// the passage. The Contains checks keep the lists free of duplicates, and when current equals
	/// too it falls back to a direct two-way link.
	/// </summary>
	static void ConnectZones(int fromZoneId, int currentZoneId, int tooZoneId, ref List<DungeonZone> _zones) {
		if (!_zones[fromZoneId].connectedZoneIds.Contains(currentZoneId)) {
			_zones[fromZoneId].connectedZoneIds.Add(currentZoneId);
		}
		
		if (currentZoneId != tooZoneId) {
			if (!_zones[currentZoneId].connectedZoneIds.Contains(tooZoneId)) {
				_zones[currentZoneId].connectedZoneIds.Add(tooZoneId);
			}
			if (!_zones[currentZoneId].connectedZoneIds.Contains(fromZoneId)) {
				_zones[currentZoneId].connectedZoneIds.Add(fromZoneId);
			}
			if (!_zones[tooZoneId].connectedZoneIds.Contains(currentZoneId)) {
				_zones[tooZoneId].connectedZoneIds.Add(currentZoneId);
			}
		} else {
			if(!_zones[tooZoneId].connectedZoneIds.Contains(fromZoneId)) {
				_zones[tooZoneId].connectedZoneIds.Add(fromZoneId);
			}
		}
	}

	/// <summary>
	/// zone is (xMin, xMax, yMin, yMax), and both ends are inclusive, unlike the exclusive ends
	/// used in GenerateRoom's loops.
	/// </summary>
	static bool IsPointInZone(Vector2 point, Vector4 zone) {
		return point.x >= zone.x && point.x <= zone.y && point.y >= zone.z && point.y <= zone.w;
	}

	/// <summary>
	/// With padding the valid range is x 1..19 and y 1..7; without it, it is the full x 0..20 and y
	/// 0..8.
	/// </summary>
	static bool IsPointInDungeonGrid(int x, int y, bool useDungeonPadding = true) {
		if (useDungeonPadding) {
			return x >= DungeonPadding && x < DUNGEON_SIZE_X-DungeonPadding && y >= DungeonPadding && y < DUNGEON_SIZE_Y-DungeonPadding;
		} else {
			return x >= 0 && x < DUNGEON_SIZE_X && y >= 0 && y < DUNGEON_SIZE_Y;
		}
	}

	/// <summary>
	/// Returns the 3x3 block around a cell, with [1,1] being the cell itself, the first index the x
	/// offset + 1 and the second the y offset + 1. Cells off the full grid are null.
	/// </summary>
	public static DungeonNode[,] GetNeighbourNodes(int xPoint, int yPoint, DungeonNode[,] curNodes) {
		DungeonNode[,] neighbourNodes = new DungeonNode[3,3];
		for (int i = -1; i <= 1; i++) {
			for (int j = -1; j <= 1; j++) {
				int X = 1+i;
				int Y = 1+j;
				if (IsPointInDungeonGrid(xPoint+i,yPoint+j, false)) {
					neighbourNodes[X,Y] = curNodes[xPoint+i, yPoint+j];
				} else {
					neighbourNodes[X,Y] = null;
				}
			}
		}
		return neighbourNodes;
	}

	/// <summary>
	/// Reads the neighbour in the given direction from a GetNeighbourNodes block by offsetting from
	/// the centre [1,1]. A null neighbour never matches.
	/// </summary>
	public static bool IsNeighbourNodeType(DungeonNode[,] neighbourNodes, Direction direction, DungeonNode.NodeType nodeType) {
		DungeonNode neighbourNodesIndex = neighbourNodes[(int)(1f + (DirectionHelper.DirectionToPoint(direction).x)), (int)(1f + DirectionHelper.DirectionToPoint(direction).y)];
		return neighbourNodesIndex != null && neighbourNodesIndex.nodeType == nodeType;
	}
	
	/// <summary>
	/// Needs at least one node. Returns the grid node at the rounded-down midpoint of the nodes'
	/// bounding box, which for a non-rectangular zone need not be one of its nodes.
	/// </summary>
	static DungeonNode GetZoneCenterNode(DungeonNode[] zoneNodes, DungeonNode[,] currentDungeonNodes, bool roundPointDown = true) {
		int minX = zoneNodes[0].indexX;
		int maxX = minX;
		int minY = zoneNodes[0].indexY;
		int maxY = minY;
		for (int i = 1; i < zoneNodes.Length; i++) {
			minX = zoneNodes[i].indexX < minX ? zoneNodes[i].indexX : minX;
			maxX = zoneNodes[i].indexX > maxX ? zoneNodes[i].indexX : maxX;
			minY = zoneNodes[i].indexY < minY ? zoneNodes[i].indexY : minY;
			maxY = zoneNodes[i].indexY > maxY ? zoneNodes[i].indexY : maxY;
		}

		int pointX = Mathf.FloorToInt(minX + (maxX - minX) *0.5f);
		int pointY = Mathf.FloorToInt(minY + (maxY - minY) *0.5f);

		return currentDungeonNodes[pointX,pointY];
	}
	
	
	/// <summary>
	/// True when any of the 8 surrounding cells inside the padded grid is floor; cells on the
	/// border ring are never checked.
	/// </summary>
	static bool IsNeighbourNodeFloor(DungeonNode[,] dungeonNodes, int nodeX, int nodeY) {
		for (int i = -1; i <= 1; i++) {
			for (int j = -1; j <= 1; j++) {
				if (i == 0 && j == 0) continue;
				if (IsPointInDungeonGrid(i+nodeX, j+nodeY) && dungeonNodes[i+nodeX, j+nodeY].nodeType == DungeonNode.NodeType.Floor) {
					return true;
				}
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// Same test as IsNeighbourNodeFloor, but for doors, so diagonal doors count too.
	/// </summary>
	static bool IsNeighbourNodeDoor(DungeonNode[,] dungeonNodes, int nodeX, int nodeY) {
		for (int i = -1; i <= 1; i++) {
			for (int j = -1; j <= 1; j++) {
				if (i == 0 && j == 0) continue;
				if (IsPointInDungeonGrid(i+nodeX, j+nodeY) && dungeonNodes[i+nodeX, j+nodeY].nodeType == DungeonNode.NodeType.Door) {
					return true;
				}
			}
		}
		
		return false;
	}

	/// <summary>
	/// True when the cell sits between walls on both sides along x or along y, as in a one-wide
	/// corridor.
	/// </summary>
	static bool IsNodeInPassage(DungeonNode[,] dungeonNodes, int nodeX, int nodeY) {
		if (IsPointInDungeonGrid(nodeX-1, nodeY) && IsPointInDungeonGrid(nodeX+1, nodeY)) {
			if (dungeonNodes[nodeX-1, nodeY].nodeType == DungeonNode.NodeType.Wall && dungeonNodes[nodeX+1, nodeY].nodeType == DungeonNode.NodeType.Wall) {
				return true;
			}
		}
		if (IsPointInDungeonGrid(nodeX, nodeY-1) && IsPointInDungeonGrid(nodeX, nodeY+1)) {
			if (dungeonNodes[nodeX, nodeY-1].nodeType == DungeonNode.NodeType.Wall && dungeonNodes[nodeX, nodeY+1].nodeType == DungeonNode.NodeType.Wall) {
				return true;
			}
		}
		
		return false;
	}
	
	/// <summary>
	/// False if a door lies in the 3x3 around the point anywhere except on the point's own row (j
	/// == 1), diagonals included.
	/// </summary>
	static bool IsPointClearFromDoors(int pointX, int pointY, DungeonNode[,] dungeonNodes) {
		DungeonNode[,] neighbourNodes = GetNeighbourNodes(pointX, pointY, dungeonNodes);
		for (int i = 0; i < neighbourNodes.GetLength(0); i++) {
			for (int j = 0; j < neighbourNodes.GetLength(1); j++) {
				if (neighbourNodes[i,j] != null && j != 1 && neighbourNodes[i,j].nodeType == DungeonNode.NodeType.Door) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// True only if the cell and all 8 neighbours exist, are floor and carry no feature; doors and
	/// cells at the grid edge fail.
	/// </summary>
	static bool IsNodeClearForOjbective(int xPoint, int yPoint, DungeonNode[,] dungeonNodes) {
		DungeonNode[,] neighbourNodes = GetNeighbourNodes(xPoint, yPoint, dungeonNodes);
		for (int i = 0; i < neighbourNodes.GetLength(0); i++) {
			for (int j = 0; j < neighbourNodes.GetLength(1); j++) {
				if (neighbourNodes[i,j] == null ||neighbourNodes[i,j].nodeType != DungeonNode.NodeType.Floor || neighbourNodes[i,j].nodeFeatureType != DungeonNode.NodeFeatureType.Null) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Checks the two cells flanking a corridor cell across its direction: x±1 when travelling
	/// north or south, y±1 for east or west. Floor or door there fails the check, and any other
	/// direction passes.
	/// </summary>
	static bool IsPointClearForPassage(DungeonNode[,] currentDungeonNodes, Direction dir, int xPoint, int yPoint) {
		if (dir == Direction.North || dir == Direction.South) {
			int xClear01 = xPoint-1;
			if (IsPointInDungeonGrid(xClear01, yPoint)) {
				if (currentDungeonNodes[xClear01, yPoint].nodeType == DungeonNode.NodeType.Floor || currentDungeonNodes[xClear01, yPoint].nodeType == DungeonNode.NodeType.Door) {
					return false;
				}
			}
			int xClear02 = xPoint+1;
			if (IsPointInDungeonGrid(xClear02, yPoint)) {
				if (currentDungeonNodes[xClear02, yPoint].nodeType == DungeonNode.NodeType.Floor || currentDungeonNodes[xClear02, yPoint].nodeType == DungeonNode.NodeType.Door) {
					return false;
				}
			}
		} else if (dir == Direction.East || dir == Direction.West) {
			int yClear01 = yPoint-1;
			if (IsPointInDungeonGrid(xPoint, yClear01)) {
				if (currentDungeonNodes[xPoint, yClear01].nodeType == DungeonNode.NodeType.Floor || currentDungeonNodes[xPoint, yClear01].nodeType == DungeonNode.NodeType.Door) {
					return false;
				}
			}
			int yClear02 = yPoint+1;
			if (IsPointInDungeonGrid(xPoint, yClear02)) {
				if (currentDungeonNodes[xPoint, yClear02].nodeType == DungeonNode.NodeType.Floor || currentDungeonNodes[xPoint, yClear02].nodeType == DungeonNode.NodeType.Door) {
					return false;
				}
			}
		}
		return true;
	}
	
	/// <summary>
	/// Sizes come from Random.Range(3, 7), giving 3 to 6. The start leaves room for only half the
	/// size, so a room can overhang the padded grid and be rejected by GenerateDungeonRooms: width
	/// 5 gives ceil(2.5) = 3 and xStart from 1 to 16, and at 16 its cells run to x 20, past 19.
	/// </summary>
	static Vector4 GenerateRoom (int _minRoomSize, int _maxRoomSize) {
		int xSize = UnityEngine.Random.Range(_minRoomSize,_maxRoomSize);
		int ySize = UnityEngine.Random.Range(_minRoomSize,_maxRoomSize);
		
		int xStart = UnityEngine.Random.Range(DungeonPadding, DUNGEON_SIZE_X-DungeonPadding - Mathf.CeilToInt(xSize*0.5f));
		int yStart = UnityEngine.Random.Range(DungeonPadding, DUNGEON_SIZE_Y-DungeonPadding - Mathf.CeilToInt(ySize*0.5f));
		
		return new Vector4(xStart, xStart+xSize, yStart, yStart+ySize);
	}
	
	/// <summary>
	/// Builds a second rectangle in the same (xMin, xMax, yMin, yMax) layout, whose cells
	/// GenerateDungeonRooms leaves unfilled in extra rooms. Each axis starts at the room's start
	/// or, on a coin flip, at the start offset by the room size, and extends by a random step whose
	/// sign follows the same flip.
	/// </summary>
	static Vector4 GenerateRoomIndent (Vector4 _room) {
		int xAlt = UnityEngine.Random.Range(0,2);
		int yAlt = UnityEngine.Random.Range(0,2);
		int x = UnityEngine.Random.Range(1,Mathf.FloorToInt((_room.x-_room.y)*0.5f));
		int y = UnityEngine.Random.Range(1,Mathf.FloorToInt((_room.z-_room.w)*0.5f));
		int xRoomX = (int)_room.x + (int)(_room.x-_room.y) * xAlt;
		int yRoomY = (int)_room.z + (int)(_room.z-_room.w) * yAlt;
		return new Vector4(xRoomX,xRoomX+(x * (xAlt == 0 ? 1 : -1)),yRoomY,yRoomY+(y * (yAlt == 0 ? 1 : -1)));
	}
	
	/// <summary>
	/// Logs node types with the same tokens and top-row-first order that GenerateLayoutAscii reads,
	/// one grid row per line.
	/// </summary>
	public static void DebugLogDungeon(DungeonNode[,] _dungeonNodes) {
		string debugLog = string.Empty;
		for (int y = _dungeonNodes.GetLength(1)-1; y >= 0; y--) {
			for (int x = 0; x < _dungeonNodes.GetLength(0); x++) {
				
				switch(_dungeonNodes[x, y].nodeType) {
				case DungeonNode.NodeType.Empty :
					debugLog += " - ";
					break;
				case DungeonNode.NodeType.Door :
					debugLog += " x ";
					break;
				case DungeonNode.NodeType.Floor :
					debugLog += " o ";
					break;
				case DungeonNode.NodeType.Wall :
					debugLog += " # ";
					break;
				}
			}
			debugLog += "\n";
		}
		UnityEngine.Debug.Log(debugLog);
	}

	/// <summary>
	/// The same layout dump, but floor and door cells show their zone id, as zoneData expects.
	/// logError sends it as an error instead of a plain log.
	/// </summary>
	public static void DebugLogDungeonZones(DungeonNode[,] _dungeonNodes, bool logError = false) {
		string debugLog = string.Empty;
		for (int y = _dungeonNodes.GetLength(1)-1; y >= 0; y--) {
			for (int x = 0; x < _dungeonNodes.GetLength(0); x++) {
				
				if (_dungeonNodes[x, y].nodeType == DungeonNode.NodeType.Empty) {
					debugLog += " - ";
				} else if (_dungeonNodes[x, y].nodeType == DungeonNode.NodeType.Wall) {
					debugLog += " # ";
				} else {
					debugLog += " " + _dungeonNodes[x, y].zoneId + " ";
				}
			}
			debugLog += "\n";
		}
		if (logError) {
			UnityEngine.Debug.LogError(debugLog);
		} else {
			UnityEngine.Debug.Log(debugLog);
		}
	}
}
