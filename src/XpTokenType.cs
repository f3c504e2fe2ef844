/// <summary>
/// Six XP token kinds, one per quest scoring event or deathmatch kill.
/// </summary>
public enum XpTokenType
{
    FlagReturned,
    FlagCaptured,
    WitchesEyePickUp,
    RaceLap,
    ObeliskCaptured,
    HeroKillDeathmatch
}
