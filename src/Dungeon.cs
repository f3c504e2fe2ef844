/*
 * Defines the grid cell data used to lay out a dungeon and the per-type settings that list which
 * monsters and traps a dungeon of each type uses. DungeonNode records a cell's grid indices, its
 * tile and feature kind and its zone links, and turns its indices into a world position on a
 * 24-unit grid. Dungeon maps each Type value to a newly built DungeonSettings subclass through
 * GetDungeonSettings. Its two random pickers walk the Type values by integer cast and return one
 * of those instances. Each subclass fixes its values by overriding the getters of the base class.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;

/// <summary>
/// Serializable so Unity can store node arrays inside other serialized data, such as the nodes
/// array of DungeonZone. Every index and id field starts at -1 until it is assigned.
/// </summary>
[System.Serializable]
public class DungeonNode {

	/// <summary>
	/// Empty is the value a new node gets from the constructor. The zone spawn picker only accepts
	/// Floor nodes as candidates.
	/// </summary>
	public enum NodeType {
		Empty,
		Floor,
		Wall,
		Door,

	}

	/// <summary>
	/// Null marks a node with no feature. DungeonZone.GetRandomSpawnPosition skips any node whose
	/// feature is anything other than Null.
	/// </summary>
	public enum NodeFeatureType {
		Null,
		Breakable,
		Chest,
		Torch,
		Gargoyle,
		FloorSpikes,
		AISpawnPoint,
		TeamFlag1,
		TeamFlag2,
		TeamFlag3,
		TeamFlag4,
		RaceFlag1,
		RaceFlag2,
		RaceFlag3,
		Obelisk,
		WitchesEyeBarrel,
		WitchesEyeChest,
		WitchesEyeAISpawn,
	}

	/// <summary>
	/// The type of the node.
	/// </summary>
	public NodeType nodeType;

	/// <summary>
	/// The type of the node feature.
	/// </summary>
	public NodeFeatureType nodeFeatureType;

	/// <summary>
	/// The offset position of the node Feature.
	/// </summary>
	public Vector2 featureOffsetPosition = Vector2.zero;

	/// <summary>
	/// The feature associated zone identifier.
	/// </summary>
	public int featureAssociatedZoneId = -1;

	/// <summary>
	/// The index x.
	/// </summary>
	public int indexX = -1;

	/// <summary>
	/// The index y.
	/// </summary>
	public int indexY = -1;

	/// <summary>
	/// The zone identifier this node belongs to.
	/// </summary>
	public int zoneId = -1;

	/// <summary>
	/// The door connection zone identifier. Points to the zone the door will connect to
	/// </summary>
	public int doorConnectionZoneId = -1;

	/// <summary>
	/// The index of a specific sprite in a dungeon set.
	/// ie. Specific floor tile in a set.
	/// </summary>
	public int specificSpriteId = -1;

	/// <summary>
	/// Initializes a new instance of the <see cref="DungeonNode"/> class.
	/// </summary>
	public DungeonNode () {
		// The constructor assigns the same values the field initializers already give.
		// featureOffsetPosition, featureAssociatedZoneId and specificSpriteId keep their
		// initializer values of zero and -1.
		nodeType = NodeType.Empty;
		nodeFeatureType = NodeFeatureType.Null;
		indexX = -1;
		indexY = -1;
		zoneId = -1;
		doorConnectionZoneId = -1;
	}

	/// <summary>
	/// Gets the world position of this node. Based on its indexX, indexY.
	/// </summary>
	/// <value>The world position.</value>
	public Vector3 WorldPosition {
		get {
			// Each cell is 24 units wide, and adding 12 puts the point at the cell's centre. The
			// constant offsets shift the grid so that cell (10, 4) lands at the origin: 10*24 + 12
			// - 252 = 0 and 4*24 + 12 - 108 = 0. Cell (0, 0) maps to (-240, -96).
			// DungeonZone.GetZoneCenterPosition uses the same formula, so the two must change
			// together.
			float xPos = (indexX * 24) + 12f - 252f;
			float yPos = (indexY * 24) + 12f - 108f;
			return new Vector3(xPos, yPos, 0.0f);
		}
	}

	/// <summary>
	/// Builds a separate DungeonNode from the listed fields, so later changes to the copy's fields
	/// leave this node alone. featureAssociatedZoneId and specificSpriteId are not among the copied
	/// fields, so they stay -1 in the copy.
	/// </summary>
	public DungeonNode Clone () {
		DungeonNode newNode = new DungeonNode {
			nodeType = this.nodeType,
			nodeFeatureType = this.nodeFeatureType,
			featureOffsetPosition = this.featureOffsetPosition,
			indexX = this.indexX,
			indexY = this.indexY,
			zoneId = this.zoneId,
			doorConnectionZoneId = this.doorConnectionZoneId,
		};

		return newNode;
	}

}



/// <summary>
/// Holds only static helpers and the two enums. It keeps no state, so each call builds new settings
/// objects.
/// </summary>
public class Dungeon {


	/// <summary>
	/// These values carry no explicit numbers, so they run 0 to 7 in declaration order. Both random
	/// pickers cast integers back to Type and rely on that unbroken run. An explicit value or a gap
	/// here would make them skip members or fall into the default Prime case.
	/// </summary>
	public enum Type {
		Prime,
		Tomb,
		Demonic,
		Caves,
		Mines,
		Treasury,
		Graveyard,
		Necropolis,
		
	}

	/// <summary>
	/// Explicit values start at 1. In the code here they are only compared for equality, through
	/// the Tier property of each settings object.
	/// </summary>
	public enum Tier {
		Tier1 = 1,
		Tier2 = 2,
		Tier3 = 3,
		
	}

	/// <summary>
	/// Collects the settings of every Type whose Tier equals the argument and returns one of them
	/// at random. With the current subclasses, Tier1 gives Prime, Caves or Graveyard; Tier2 gives
	/// Tomb or Mines; and Tier3 gives Demonic, Treasury or Necropolis. Within a tier, each type has
	/// an equal chance.
	/// </summary>
	public static DungeonSettings GetRandomTierDungeonSettings (Tier _tier) {

		List<DungeonSettings> availableDungeons = new List<DungeonSettings>();
		// With eight Type values, count is 8 and i runs from 0 to 7.
		int count = Enum.GetValues(typeof(Type)).Length;
		for ( int i = 0; i < count; i ++ ) {
			
			// Each pass builds a new settings object, so all eight are created even though only
			// the matches are kept.
			DungeonSettings curSettings = GetDungeonSettings((Type)i);
			if (curSettings != null && curSettings.Tier == _tier) {
				availableDungeons.Add(curSettings);
			}
		}

		// Random.Range with int bounds excludes the upper one, so the index falls within the list.
		// For Tier2 the list holds two entries, and the index is 0 or 1.
		return availableDungeons[UnityEngine.Random.Range(0, availableDungeons.Count)];
	}


	/// <summary>
	/// Random.Range with int arguments excludes the upper bound, so randomIndex is 0 to count - 1,
	/// here 0 to 7.
	/// </summary>
	public static DungeonSettings GetRandomDungeonSettings () {

		int count = Enum.GetValues(typeof(Type)).Length;
		int randomIndex = UnityEngine.Random.Range(0, count);

		// Every index from 0 to 7 maps to a declared Type, so each type is chosen with a chance of
		// one in eight.
		return GetDungeonSettings((Type)randomIndex);
	}


	/// <summary>
	/// Returns a new instance on each call and never null, so callers can hold the result without
	/// seeing changes made by others. Prime has no case of its own and is reached through default.
	/// The default case also catches any integer cast to Type that matches no member.
	/// </summary>
	public static DungeonSettings GetDungeonSettings (Type _dungeonType) {


		switch( _dungeonType ) {

			case Type.Demonic: {
				return new DungeonDemonic();
			}

			case Type.Tomb: {
				return new DungeonTomb();
			}

			case Type.Caves: {
				return new DungeonCaves();
			}

			case Type.Mines: {
				return new DungeonMines();
			}

			case Type.Treasury: {
				return new DungeonTreasury();
			}

			case Type.Graveyard: {
				return new DungeonGraveyard();
			}

			case Type.Necropolis: {
				return new DungeonNecropolis();
			}

			default: {
				return new DungeonPrime();
			}
		}

	}

}










/// <summary>
/// Base class for the per-type settings. The properties are virtual auto-properties, and each
/// subclass overrides only the getter. The inherited setter still writes the base backing field,
/// but reads through a subclass return the fixed value and ignore whatever was set.
/// </summary>
public class DungeonSettings {

	public virtual Dungeon.Type Type { get; set; }

	public virtual Dungeon.Tier Tier { get; set; }
	
	public virtual string Name { get; set; }

	public virtual string Description { get; set; }

	/// <summary>
	/// Monster lists are split by rarity. A subclass with nothing at a given rarity returns an
	/// empty array, not null.
	/// </summary>
	public virtual Monster.MonsterType[] Monsters_Common { get; set; }

	public virtual Monster.MonsterType[] Monsters_Uncommon { get; set; }

	/// <summary>
	/// Every subclass here returns an empty array for this list.
	/// </summary>
	public virtual Monster.MonsterType[] Monsters_Rare { get; set; }


	/// <summary>
	/// The two trap kinds a dungeon uses. In every subclass, trap_type2 is Spear_Physical and only
	/// trap_type1 varies.
	/// </summary>
	public virtual Trap.TrapType trap_type1 { get; set; }

	public virtual Trap.TrapType trap_type2 { get; set; }

}

/// <summary>
/// Tier1 settings. Its common list holds the same five monsters as Graveyard's in a different
/// order, and the two differ in trap_type1: fire here, cold there.
/// </summary>
public class DungeonPrime : DungeonSettings {

	public override Dungeon.Type Type { get { return Dungeon.Type.Prime; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier1; } }
	
	public override string Name { get { return "Prime"; } }
	
	public override string Description { get { return "Prime Dungeon"; } }
	
	/// <summary>
	/// Each getter builds a new array on every read, so a caller may change the returned array
	/// without affecting later reads.
	/// </summary>
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Skeleton_Warrior,
			Monster.MonsterType.Skeleton_Archer, 
			Monster.MonsterType.Goopy,
			Monster.MonsterType.Fang,
			Monster.MonsterType.Rat,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {

		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Fire; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }

}


/// <summary>
/// Tier2 settings with six common monsters and cold gargoyle traps. Flamey and Cynder are common
/// here but uncommon in Mines.
/// </summary>
public class DungeonTomb : DungeonSettings {
	
	public override Dungeon.Type Type { get { return Dungeon.Type.Tomb; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier2; } }
	
	public override string Name { get { return "Tombs"; } }
	
	public override string Description { get { return "Tomb Dungeon"; } }
	
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Scourge_Warrior,
			Monster.MonsterType.Scourge_Archer, 
			Monster.MonsterType.Flamey,
			Monster.MonsterType.Cynder,
			Monster.MonsterType.Wraith,
			Monster.MonsterType.Zombie,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {

		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Cold; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }
	
}


/// <summary>
/// Tier3 settings whose common monster list matches Necropolis's in the same order. The two differ
/// only in Type, Name, Description and trap_type1.
/// </summary>
public class DungeonDemonic : DungeonSettings {
	
	public override Dungeon.Type Type { get { return Dungeon.Type.Demonic; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier3; } }
	
	public override string Name { get { return "Demonic"; } }
	
	public override string Description { get { return "Demonic Dungeon"; } }
	
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Wight_Warrior,
			Monster.MonsterType.Wight_Archer, 
			Monster.MonsterType.Sparky,
			Monster.MonsterType.Buzzard,
			Monster.MonsterType.Minotaur,
			Monster.MonsterType.Evil_Eye,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {

		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Shock; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }
	
}


/// <summary>
/// Tier1 settings, and one of the three types with a non-empty uncommon list, which adds two imp
/// variants to the five common monsters.
/// </summary>
public class DungeonCaves : DungeonSettings {
	
	public override Dungeon.Type Type { get { return Dungeon.Type.Caves; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier1; } }
	
	public override string Name { get { return "Caves"; } }
	
	public override string Description { get { return "Caves Dungeon"; } }
	
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Imp_Warrior,
			Monster.MonsterType.Imp_Archer, 
			Monster.MonsterType.Fang,
			Monster.MonsterType.Goopy,
			Monster.MonsterType.Rat,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {
			Monster.MonsterType.Imp_Shaman,
			Monster.MonsterType.Imp_Boomer,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Fire; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }
	
}


/// <summary>
/// Tier2 settings. All four kobold variants are common, and the shock gargoyle is its first trap.
/// </summary>
public class DungeonMines : DungeonSettings {
	
	public override Dungeon.Type Type { get { return Dungeon.Type.Mines; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier2; } }
	
	public override string Name { get { return "Mines"; } }
	
	public override string Description { get { return "Mines Dungeon"; } }
	
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Kobold_Warrior,
			Monster.MonsterType.Kobold_Archer, 
			Monster.MonsterType.Kobold_Shaman,
			Monster.MonsterType.Kobold_Boomer,
			Monster.MonsterType.Zombie,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {
			Monster.MonsterType.Flamey,
			Monster.MonsterType.Cynder,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Shock; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }
	
}


/// <summary>
/// Tier3 settings, and the only type whose uncommon list is as long as its common list, four each.
/// It is also the only type using the poison gargoyle.
/// </summary>
public class DungeonTreasury : DungeonSettings {
	
	public override Dungeon.Type Type { get { return Dungeon.Type.Treasury; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier3; } }
	
	public override string Name { get { return "Treasury"; } }
	
	public override string Description { get { return "Treasury Dungeon"; } }
	
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Gremlin_Shaman,
			Monster.MonsterType.Gremlin_Boomer,
			Monster.MonsterType.Cave_Troll,
			Monster.MonsterType.Minotaur,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {
			Monster.MonsterType.Gremlin_Warrior,
			Monster.MonsterType.Gremlin_Archer, 
			Monster.MonsterType.Buzzard,
			Monster.MonsterType.Sparky,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Poison; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }
	
}


public class DungeonGraveyard : DungeonSettings {
	
	public override Dungeon.Type Type { get { return Dungeon.Type.Graveyard; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier1; } }
	
	public override string Name { get { return "Graveyard"; } }
	
	public override string Description { get { return "Graveyard Dungeon"; } }
	
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Skeleton_Archer,
			Monster.MonsterType.Skeleton_Warrior, 
			Monster.MonsterType.Fang,
			Monster.MonsterType.Goopy,
			Monster.MonsterType.Rat,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {

		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Cold; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }
	
}


public class DungeonNecropolis : DungeonSettings {
	
	public override Dungeon.Type Type { get { return Dungeon.Type.Necropolis; } }

	public override Dungeon.Tier Tier { get { return Dungeon.Tier.Tier3; } }
	
	public override string Name { get { return "Necropolis"; } }
	
	public override string Description { get { return "Necropolis Dungeon"; } }
	
	public override Monster.MonsterType[] Monsters_Common { get { return new Monster.MonsterType[] { 
			Monster.MonsterType.Wight_Warrior,
			Monster.MonsterType.Wight_Archer, 
			Monster.MonsterType.Sparky,
			Monster.MonsterType.Buzzard,
			Monster.MonsterType.Minotaur,
			Monster.MonsterType.Evil_Eye,
		}; } }
	
	public override Monster.MonsterType[] Monsters_Uncommon { get { return new Monster.MonsterType[] {

		}; } }
	
	public override Monster.MonsterType[] Monsters_Rare { get { return new Monster.MonsterType[] { }; } }


	/// <summary>
	/// Cold here, against shock in DungeonDemonic, is the one trap or monster value that sets the
	/// two types apart.
	/// </summary>
	public override Trap.TrapType trap_type1 { get { return Trap.TrapType.Gargoyle_Cold; } }
	
	public override Trap.TrapType trap_type2 { get { return Trap.TrapType.Spear_Physical; } }
	
}
