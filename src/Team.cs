/// <summary>
/// Four teams; (int)team indexes TournamentController's per-team score and win arrays.
/// </summary>
public enum Team
{
    Dragon,
    Griffon,
    Unicorn,
    Viper
}
