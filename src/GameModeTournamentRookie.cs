/// <summary>
/// A gentler tournament: heroes start with their first ability learned and monsters have half
/// health.
/// </summary>
public class GameModeTournamentRookie : GameMode
{
    public override string Name
    {
        get
        {
            return "Rookie Tournament";
        }
    }

    public override string Description
    {
        get
        {
            return "A tournament for new heroes. Pick a hero and fight, with your first ability already learned and weaker monsters.";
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
