/*
 * Drives the local lobby, where players join with X, shoulder buttons change teams, Down selects a
 * mode and A launches, and checks the PlayerData stored for the match. Lobby clears the game data
 * before loading, so a test can assert it is still null when no match starts.
 */
using System.Linq;
using Xunit;

public class LocalLobbyTests
{
    /// <summary>
    /// One menu step down, with the stick held for 0.15 s.
    /// </summary>
    static readonly string[] Down = { "move 0 0 -1", "wait 0.15", "move 0 0 0" };

    static string Lobby(params string[] commands)
    {
        ApplicationData.CurrentGameData = null;
        Host.Load("LocalLobby");
        return Host.Run(commands);
    }

    [Fact]
    public void FourPlayersSplitTwoAndTwoLaunchTheTourney()
    {
        Lobby("press 0 X", "press 1 X", "press 2 X", "press 3 X", "press 1 R1", "press 2 L1");
        Host.Run(Down);
        // The loading text must read "Starting Tourney 3 2", and the scene must switch to
        // GameLoadOut 3.1 s later.
        Assert.Contains("MatchLoading: Starting Tourney 3 2", Host.Run("press 0 A", "wait 1", "show"));
        Assert.StartsWith("scene: GameLoadOut", Host.Run("wait 3.1", "show"));

        GameData data = ApplicationData.CurrentGameData;
        Assert.Equal(GameMode.ModeType.Tournament, data.CurrentGameMode);
        Assert.Equal(new[] { 0, 1, 2, 3 }, data.PlayerGameData.Select(p => p.playerId));
        Assert.Equal(new[] { 0, 1, 2, 3 }, data.PlayerGameData.Select(p => p.playerDataIndex));
        // After the shoulder-button presses the four players alternate Dragon and Griffon.
        Assert.Equal(new[] { Team.Dragon, Team.Griffon, Team.Dragon, Team.Griffon }, data.PlayerGameData.Select(p => p.Team));
        // TeamIndexId follows the team: 0 for each Dragon, 1 for each Griffon.
        Assert.Equal(new[] { 0, 1, 0, 1 }, data.PlayerGameData.Select(p => p.TeamIndexId));
    }

    [Fact]
    public void ThreePlayersCannotStartATourney()
    {
        Lobby("press 0 X", "press 1 X", "press 2 X");
        Host.Run(Down);
        string shown = Host.Run("press 0 A", "wait 4", "show");
        Assert.StartsWith("scene: LocalLobby", shown);
        Assert.Contains("MatchConditions: Requires 4 Players", shown);
        Assert.DoesNotContain("MatchLoading", shown);
        // No match data is written when the match cannot start.
        Assert.Null(ApplicationData.CurrentGameData);
    }

    [Fact]
    public void BCancelsTheCountdownThenRemovesThePlayer()
    {
        Lobby("press 0 X", "press 1 X", "press 2 X", "press 3 X");
        Host.Run(Down);
        // Player 2's first B during the countdown stops the launch.
        string shown = Host.Run("press 0 A", "wait 1", "press 2 B", "wait 3", "show");
        Assert.StartsWith("scene: LocalLobby", shown);
        Assert.DoesNotContain("MatchLoading", shown);
        // A second B removes player 2, whose slot is Slot3, so slot names count from 1.
        shown = Host.Run("press 2 B", "show");
        Assert.Contains("Slot3/Tag: Join", shown);
        Assert.DoesNotContain("Slot3/Team", shown);
        Assert.Contains("MatchConditions: Requires 4 Players", shown);
    }

    [Fact]
    public void BattleNumbersTheJoinedSlotsInOrder()
    {
        // Only players 1 and 3 join, and player 0 moves up once and confirms before launching.
        Lobby("press 1 X", "press 3 X", "move 0 1 0", "wait 0.15", "move 0 0 0", "press 0 A", "wait 0.1");
        Host.Run(Down);
        Assert.StartsWith("scene: GameLoadOut", Host.Run("press 0 A", "wait 4.1", "show"));

        PlayerData[] players = ApplicationData.CurrentGameData.PlayerGameData;
        Assert.Equal(new[] { 1, 3 }, players.Select(p => p.playerId));
        // playerDataIndex is packed as 0 and 1 even though the player ids are 1 and 3.
        Assert.Equal(new[] { 0, 1 }, players.Select(p => p.playerDataIndex));
        Assert.Equal(new[] { Team.Griffon, Team.Unicorn }, players.Select(p => p.Team));
        Assert.Equal(new[] { 0, 1 }, players.Select(p => p.TeamIndexId));
    }
}
