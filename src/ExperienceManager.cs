using System;

/// <summary>
/// Hands out experience tokens. A token is stored as an int in the player's list for the round and
/// read back as an XpTokenType: the XpTokenType values come first, then one id per monster type,
/// then one id per level of a killed hero.
/// </summary>
public static class ExperienceManager
{
    public static readonly int MonsterTokenStart = Enum.GetValues(typeof(XpTokenType)).Length;
    public static readonly int HeroKillTokenStart = MonsterTokenStart + Enum.GetValues(typeof(Monster.MonsterType)).Length;

    public static XpTokenType MonsterToken(Monster.MonsterType monsterType)
    {
        return (XpTokenType)(MonsterTokenStart + (int)monsterType);
    }

    public static XpTokenType HeroKillToken(int killedHeroLevel)
    {
        return (XpTokenType)(HeroKillTokenStart + killedHeroLevel);
    }

    /// <summary>
    /// round is 1-based; playerDataIndex indexes ApplicationData.CurrentGameData.PlayerGameData.
    /// A kill outside a round (round 0: no tournament or gauntlet running) earns nothing.
    /// </summary>
    public static void PlayerGetXpToken(int round, int playerDataIndex, XpTokenType tokenType)
    {
        AddToken(round, playerDataIndex, tokenType);
    }

    public static void PlayerGetXpToken(int round, int playerDataIndex, Monster.MonsterType monsterType)
    {
        AddToken(round, playerDataIndex, MonsterToken(monsterType));
    }

    public static void PlayerGetHeroKillXpToken(int round, int playerDataIndex, int killedHeroLevel)
    {
        AddToken(round, playerDataIndex, HeroKillToken(killedHeroLevel));
    }

    /// <summary>
    /// Experience a token gives: its atlas value, whatever the round and the hero's level.
    /// </summary>
    public static int GetExperience(XpTokenType tokenType, int xpValue, int round, int heroLevel)
    {
        return xpValue;
    }

    static void AddToken(int round, int playerDataIndex, XpTokenType tokenType)
    {
        if (round < 1)
        {
            return;
        }
        ApplicationData.CurrentGameData.PlayerGameData[playerDataIndex].AddExperienceToken(round, (int)tokenType);
    }
}
