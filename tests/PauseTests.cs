using UnityEngine;
using Xunit;

public class PauseTests
{
    static readonly string[] Down = { "move 2 0 -1", "wait 0.1", "move 2 0 0" };

    [Fact]
    public void PauseFreezesTheLobbyCountdownAndResumeGoesOn()
    {
        ApplicationData.CurrentGameData = null;
        Host.Load("LocalLobby");
        Host.Run("press 0 X", "press 1 X", "press 2 X", "press 3 X", "press 1 R1", "press 2 L1", "move 0 0 -1", "wait 0.15", "move 0 0 0");
        Host.Run("press 0 A", "wait 1", "press 3 Start");
        Assert.Equal(0f, Time.timeScale);
        string shown = Host.Run("wait 2", "show");
        Assert.Contains("MatchLoading: Starting Tourney 3 2\n", shown);
        Assert.Contains("PauseMenu/Resume", shown);
        Host.Run("press 3 A", "wait 0.3");
        Assert.False(PauseController.instance.gamePaused);
        Assert.Equal(1f, Time.timeScale);
        Assert.StartsWith("scene: GameLoadOut", Host.Run("wait 3", "show"));
    }

    [Fact]
    public void QuitSkipsTheHiddenEjectAndLoadsTheMenuUnpaused()
    {
        ApplicationData.CurrentGameData = null;
        Host.Load("GameLoadOut");
        Host.Run("press 2 B");
        Host.Run(Down);
        Host.Run("press 1 A", "wait 0.3");
        Assert.StartsWith("scene: Menu", Host.Run("show"));
        Assert.Equal(1f, Time.timeScale);
    }
}
