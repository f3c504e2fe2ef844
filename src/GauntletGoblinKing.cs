/// <summary>
/// Fixed data for the Goblin King gauntlet, with Id 0. There are three sections, each with a name,
/// a short name, a description and a dungeon environment: Caves, then Mines, then Treasury. A boss
/// stage follows, with its own name and description, and it reuses the Treasury environment. Every
/// property returns a constant, so every instance reports the same values. BuildDungeon in
/// GauntletBossController gets settings for a section through GauntletDungeon.GetGauntletSettings
/// and GetSectionDungeonEnvironment, which map a section number to one of these environments.
/// </summary>
public class GauntletGoblinKing : GauntletSettings
{
	public override int Id {
		get {
			return 0;
		}
	}

	public override GauntletDungeon.GauntletType GauntletType {
		get {
			return GauntletDungeon.GauntletType.GoblinKing;
		}
	}

	public override string Name {
		get {
			return "Lair of the Goblin King";
		}
	}

	public override string ShortName {
		get {
			return "Goblin King";
		}
	}

	public override string Description {
		get {
			return "Goblin King == fat cunt";
		}
	}

	public override string Section1_Name {
		get {
			return "Caves";
		}
	}

	public override string Section1_ShortName {
		get {
			return "Caves";
		}
	}

	public override string Section1_Description {
		get {
			return "Sections of jagged rock form a natural cave filled with unnatural inhabitants.";
		}
	}

	public override Dungeon.Type Section1_Dungeon {
		get {
			return Dungeon.Type.Caves;
		}
	}

	public override string Section2_Name {
		get {
			return "Mines";
		}
	}

	public override string Section2_ShortName {
		get {
			return "Mines";
		}
	}

	public override string Section2_Description {
		get {
			return "Originally constructed by the dwarves, these mines have been long decommissioned.";
		}
	}

	public override Dungeon.Type Section2_Dungeon {
		get {
			return Dungeon.Type.Mines;
		}
	}

	public override string Section3_Name {
		get {
			return "Treasury";
		}
	}

	public override string Section3_ShortName {
		get {
			return "Treasury";
		}
	}

	public override string Section3_Description {
		get {
			return "Long ago the dwarves would horde their riches here, now all that remains is Goblins and their stench.";
		}
	}

	public override Dungeon.Type Section3_Dungeon {
		get {
			return Dungeon.Type.Treasury;
		}
	}

	public override string Boss_Name {
		get {
			return "Throne";
		}
	}

	public override string Boss_ShortName {
		get {
			return "Throne";
		}
	}

	public override string Boss_Description {
		get {
			return "The Goblin King sits before you, his obese and grotesque form jiggling with every movement.";
		}
	}

	public override Dungeon.Type Boss_Dungeon {
		get {
			return Dungeon.Type.Treasury;
		}
	}

}
