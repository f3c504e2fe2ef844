/*
 * Checks main-menu navigation: reaching the Gauntlet load-out through four controllers' presses,
 * and showing that extra A presses are ignored while the menu's load lock is held, until about
 * 0.22 s later.
 */
using Xunit;

public class MenuTests
{
    [Fact]
    public void ChoosingGauntletLoadsTheLoadOutWithAGauntletGame()
    {
        Host.Load("Menu");
        Host.Run("press 0 A", "move 1 0 -1", "wait 0.02", "move 1 0 0", "press 2 A", "press 3 A", "wait 1");
        Assert.StartsWith("scene: GameLoadOut", Host.Run("show"));
        Assert.Equal(GameMode.ModeType.Gauntlet, ApplicationData.CurrentGameData.CurrentGameMode);
    }

    [Fact]
    public void APressedWhileLoadMainMenuHoldsTheLockChangesNothing()
    {
        Host.Load("Menu");
        // The B and second A come while the lock is held, so the menu stays on the game-mode list
        // and never opens League.
        string locked = Host.Run("press 0 A", "press 0 B", "press 0 A", "show");
        Assert.Contains("GameMode/Tournament", locked);
        Assert.DoesNotContain("Tournament/League", locked);
        Assert.Contains("MainMenu/Play", Host.Run("wait 0.22", "press 0 A", "wait 0.5", "show"));
        Assert.Contains("GameMode/Tournament", Host.Run("press 0 A", "show"));
    }
}
