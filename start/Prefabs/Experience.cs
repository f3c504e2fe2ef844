// The ExperienceAtlas: title and experience of every token kind (quest actions, monster kills, hero kills by the killed hero's level).
using System;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the ExperienceAtlas object and hands it the whole token list from
    /// ExperienceTokens.All, one token per table row in table order.
    /// </summary>
    public static ExperienceAtlas AddExperienceAtlas()
    {
        ExperienceAtlas atlas = Build.Add<ExperienceAtlas>(Build.Obj("ExperienceAtlas"));
        atlas.xpTokens = ExperienceTokens.All();
        return atlas;
    }
}

file static class ExperienceTokens
{
    // Token kind: an XpTokenType, a Monster.MonsterType, or "HeroKill" and the killed hero's level.
    static readonly (string kind, string title, int xp)[] Table =
    {
        ("FlagReturned", "Flag Returned", 5), ("FlagCaptured", "Flag Captured", 10), ("WitchesEyePickUp", "Witches Eye", 5),
        ("RaceLap", "Race Lap", 5), ("ObeliskCaptured", "Obelisk Captured", 5), ("HeroKillDeathmatch", "Hero Kill", 5),
        ("Goblin_Warrior", "Goblin Warrior", 2), ("Goblin_Archer", "Goblin Archer", 2), ("Goblin_Shaman", "Goblin Shaman", 2), ("Goblin_Boomer", "Goblin Boomer", 2),
        ("Kobold_Warrior", "Kobold Warrior", 2), ("Kobold_Archer", "Kobold Archer", 2), ("Kobold_Shaman", "Kobold Shaman", 2), ("Kobold_Boomer", "Kobold Boomer", 2),
        ("Imp_Warrior", "Imp Warrior", 3), ("Imp_Archer", "Imp Archer", 3), ("Imp_Shaman", "Imp Shaman", 3), ("Imp_Boomer", "Imp Boomer", 3),
        ("Gremlin_Warrior", "Gremlin Warrior", 3), ("Gremlin_Archer", "Gremlin Archer", 3), ("Gremlin_Shaman", "Gremlin Shaman", 3), ("Gremlin_Boomer", "Gremlin Boomer", 3),
        ("Skeleton_Warrior", "Skeleton Warrior", 2), ("Skeleton_Archer", "Skeleton Archer", 2), ("Scourge_Warrior", "Scourge Warrior", 3), ("Scourge_Archer", "Scourge Archer", 3),
        ("Wight_Warrior", "Wight Warrior", 3), ("Wight_Archer", "Wight Archer", 3), ("Reaver_Warrior", "Reaver Warrior", 5), ("Reaver_Archer", "Reaver Archer", 5),
        ("Goopy", "Goopy", 2), ("Flamey", "Flamey", 3), ("Frosty", "Frosty", 3), ("Sparky", "Sparky", 3), ("Fang", "Fang", 2), ("Cynder", "Cynder", 3),
        ("Buzzard", "Buzzard", 3), ("Blight", "Blight", 3), ("Cave_Troll", "Cave Troll", 5), ("Minotaur", "Minotaur", 5), ("Evil_Eye", "Evil Eye", 5),
        ("Wraith", "Wraith", 3), ("Golem", "Golem", 5), ("Woodkin", "Woodkin", 5), ("Goblin_King", "Goblin King", 25), ("Rat", "Rat", 2), ("Zombie", "Zombie", 3),
        ("HeroKill1", "Level 1 Hero Kill", 6), ("HeroKill2", "Level 2 Hero Kill", 7), ("HeroKill3", "Level 3 Hero Kill", 8), ("HeroKill4", "Level 4 Hero Kill", 9),
        ("HeroKill5", "Level 5 Hero Kill", 10), ("HeroKill6", "Level 6 Hero Kill", 11), ("HeroKill7", "Level 7 Hero Kill", 12), ("HeroKill8", "Level 8 Hero Kill", 13),
        ("HeroKill9", "Level 9 Hero Kill", 14), ("HeroKill10", "Level 10 Hero Kill", 15),
    };

    public static ExperienceAtlas.XpToken[] All()
    {
        // The result array is exactly Table.Length long and keeps row order; every token gets a
        // fresh blank sprite, so only kind, title and xp come from the table.
        var tokens = new ExperienceAtlas.XpToken[Table.Length];
        for (int i = 0; i < Table.Length; i++)
        {
            tokens[i] = new ExperienceAtlas.XpToken { tokenType = Kind(Table[i].kind), title = Table[i].title, xpValue = Table[i].xp, xpSprite = Blank.Sprite() };
        }
        return tokens;
    }

    /// <summary>
    /// Maps a table kind string to its token by trying three readings in a fixed order, so a name
    /// that parses as a quest token never reaches the monster or hero-kill cases.
    /// </summary>
    static XpTokenType Kind(string kind)
    {
        XpTokenType quest;
        Monster.MonsterType monster;
        // Quest rows are names that XpTokenType itself defines; those are returned exactly as
        // parsed.
        if (Enum.TryParse(kind, out quest)) return quest;
        // Monster names such as "Goblin_King" fail the first parse and are turned into a token by
        // ExperienceManager.MonsterToken.
        if (Enum.TryParse(kind, out monster)) return ExperienceManager.MonsterToken(monster);
        // Anything else must be "HeroKill" followed by an integer, or int.Parse throws; for
        // "HeroKill7" the text after those eight letters is "7", giving HeroKillToken(7), whose
        // table xp is 12 because each level row is worth its level plus five.
        return ExperienceManager.HeroKillToken(int.Parse(kind.Substring("HeroKill".Length)));
    }
}
