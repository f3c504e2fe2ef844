/// <summary>
/// Settings for the standard tournament, also returned for Null and unknown modes; its minimum of
/// two makes PlayerReady wait for a second joined player.
/// </summary>
public class GameModeTournament : GameMode
{
    public override string Name
    {
        get
        {
            return "Tournament";
        }
    }

    public override string Description
    {
        get
        {
            return "Teams battle through rounds of changing quests. Spend your winnings on training and items between rounds.";
        }
    }

    public override int MinPlayersRequired
    {
        get
        {
            return 2;
        }
    }
}
