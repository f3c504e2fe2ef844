/// <summary>
/// Describes a gauntlet: three dungeon sections followed by a boss stage, each with its names,
/// description and dungeon environment.
/// </summary>
public abstract class GauntletSettings
{
    /// <summary>
    /// Identity members of a gauntlet; GauntletDungeon.GetGauntletSettings picks the concrete
    /// subclass from a GauntletType.
    /// </summary>
    public abstract int Id
    {
        get;
    }

    public abstract GauntletDungeon.GauntletType GauntletType
    {
        get;
    }

    public abstract string Name
    {
        get;
    }

    public abstract string ShortName
    {
        get;
    }

    public abstract string Description
    {
        get;
    }

    /// <summary>
    /// Each of the three sections supplies a name, short name, description and environment; the two
    /// lookups at the end select among these by section number.
    /// </summary>
    public abstract string Section1_Name
    {
        get;
    }

    public abstract string Section1_ShortName
    {
        get;
    }

    public abstract string Section1_Description
    {
        get;
    }

    /// <summary>
    /// Returned by GetSectionDungeonEnvironment when the section number is 1.
    /// </summary>
    public abstract Dungeon.Type Section1_Dungeon
    {
        get;
    }

    public abstract string Section2_Name
    {
        get;
    }

    public abstract string Section2_ShortName
    {
        get;
    }

    public abstract string Section2_Description
    {
        get;
    }

    public abstract Dungeon.Type Section2_Dungeon
    {
        get;
    }

    public abstract string Section3_Name
    {
        get;
    }

    public abstract string Section3_ShortName
    {
        get;
    }

    public abstract string Section3_Description
    {
        get;
    }

    public abstract Dungeon.Type Section3_Dungeon
    {
        get;
    }

    /// <summary>
    /// The boss stage is the fallback of both lookups, so any section number other than 1, 2 or 3
    /// lands here.
    /// </summary>
    public abstract string Boss_Name
    {
        get;
    }

    public abstract string Boss_ShortName
    {
        get;
    }

    public abstract string Boss_Description
    {
        get;
    }

    public abstract Dungeon.Type Boss_Dungeon
    {
        get;
    }

    /// <summary>
    /// Sections 1 to 3 are the dungeon sections; section 4 and above is the boss stage.
    /// </summary>
    public Dungeon.Type GetSectionDungeonEnvironment(int section)
    {
        // Example: section 2 returns Section2_Dungeon, while sections 4, 0 or -1 all return
        // Boss_Dungeon, because the default case takes every unmatched number.
        switch (section)
        {
            case 1:
                return Section1_Dungeon;
            case 2:
                return Section2_Dungeon;
            case 3:
                return Section3_Dungeon;
            default:
                return Boss_Dungeon;
        }
    }

    /// <summary>
    /// Uses the same section mapping as GetSectionDungeonEnvironment and returns Boss_ShortName for
    /// any number outside 1 to 3.
    /// </summary>
    public string GetSectionShortName(int section)
    {
        switch (section)
        {
            case 1:
                return Section1_ShortName;
            case 2:
                return Section2_ShortName;
            case 3:
                return Section3_ShortName;
            default:
                return Boss_ShortName;
        }
    }
}
