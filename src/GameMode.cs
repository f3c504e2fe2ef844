/// <summary>
/// Describes each game mode with its name, description and the players it needs.
/// </summary>
public abstract class GameMode
{
    public enum ModeType
    {
        Null = 0,
        Tournament = 1,
        TournamentRookie = 2,
        Gauntlet = 3
    }

    /// <summary>
    /// Null and unknown types fall back to Tournament.
    /// </summary>
    public static GameMode GetGameModeSettings(GameMode.ModeType _gameMode)
    {
        switch (_gameMode)
        {
            case ModeType.TournamentRookie:
                return new GameModeTournamentRookie();
            case ModeType.Gauntlet:
                return new GameModeGauntlet();
            default:
                return new GameModeTournament();
        }
    }

    public abstract string Name
    {
        get;
    }

    public abstract string Description
    {
        get;
    }

    public abstract int MinPlayersRequired
    {
        get;
    }
}
