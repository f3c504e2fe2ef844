/// <summary>
/// Settings for the cooperative Gauntlet mode, with a minimum of one player, so
/// GameLoadOutController.PlayerReady can start a run with a single joined hero.
/// </summary>
public class GameModeGauntlet : GameMode
{
    public override string Name
    {
        get
        {
            return "Gauntlet";
        }
    }

    public override string Description
    {
        get
        {
            return "Heroes fight together through the levels of a dungeon and face its boss at the end.";
        }
    }

    public override int MinPlayersRequired
    {
        get
        {
            return 1;
        }
    }
}
