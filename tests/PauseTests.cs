/*
 * Drives the pause menu with scripted input in two scenes: a two-player Gauntlet run built by a
 * helper, and the load-out scene with no game data. Each test pauses, steps the menu cursor with
 * short stick taps, and confirms with A. It then checks the time scale, the gauntlet timer, hero
 * positions, the loaded scene and the remaining player data. xUnit calls Dispose after each test,
 * which clears the shared current game data so one test's players don't carry into the next.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PauseTests : System.IDisposable
{
    /// <summary>
    /// One downward stick tap for controller p: hold down for 0.1 s, return to centre, then wait
    /// 0.2 s before any further input.
    /// </summary>
    static string[] Down(int p) { return new[] { "move " + p + " 0 -1", "wait 0.1", "move " + p + " 0 0", "wait 0.2" }; }

    // A two-player gauntlet run (players 0 and 1) past its intro.
    static PlayerSpawnController Gauntlet()
    {
        GameData data = new GameData { CurrentGameMode = GameMode.ModeType.Gauntlet };
        data.PlayerGameData = new[] { new PlayerData(0, 0, 0, 0) { Hero = HeroType.Reginald }, new PlayerData(1, 1, 1, 1) { Hero = HeroType.Albert } };
        ApplicationData.CurrentGameData = data;
        // A fixed seed keeps the gauntlet run the same on every test.
        Random.seed = 1;
        Host.Load("Gauntlet");
        Host.Run("wait 8");
        return PlayerSpawnController.instance;
    }

    [Fact]
    public void PauseFreezesTimeAndHeroesAndResumeGoesOn()
    {
        Transform hero = Gauntlet().currentPlayerObjs[1].transform;
        GameData data = ApplicationData.CurrentGameData;
        // Player 1 keeps holding right while player 0 pauses, so any hero movement during the
        // pause would show up as a changed position.
        Host.Run("move 1 1 0", "press 0 Start");
        float time = data.GauntletTime;
        Vector3 at = hero.position;
        string shown = Host.Run("wait 2", "show");
        Assert.Contains("PauseMenu/Eject: Eject", shown);
        // The tuple checks the time scale, the timer and the hero position in one assertion; all
        // three must be unchanged after 2 s paused.
        Assert.Equal((0f, time, at), (Time.timeScale, data.GauntletTime, hero.position));
        // The A comes from controller 1, not the one that paused, and it resumes play; one second
        // later the held stick has moved hero 1 right.
        Host.Run("press 1 A", "wait 1");
        Assert.Equal(1f, Time.timeScale);
        Assert.False(PauseController.instance.gamePaused);
        Assert.True(data.GauntletTime > time + 0.5f);
        Assert.True(hero.position.x > at.x);
    }

    [Fact]
    public void QuitSkipsTheHiddenEjectAndLoadsTheMenuUnpaused()
    {
        ApplicationData.CurrentGameData = null;
        Host.Load("GameLoadOut");
        // Controller 2 opens the menu here; because Eject is hidden, one down tap lands on Quit,
        // which controller 1 confirms.
        Host.Run("press 2 B");
        Host.Run(Down(2));
        Host.Run("press 1 A", "wait 0.3");
        Assert.StartsWith("scene: Menu", Host.Run("show"));
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void EjectRemovesThePausingPlayersHeroAndRenumbersTheRest()
    {
        PlayerSpawnController spawn = Gauntlet();
        GameObject ejected = spawn.currentPlayerObjs[0];
        Host.Run("press 0 Start");
        Host.Run(Down(0));
        Host.Run("press 0 A", "wait 0.5");
        // Unity's overloaded == reports a destroyed object as null, which Assert.Null would not
        // detect.
        Assert.True(ejected == null);
        Assert.Null(spawn.currentPlayerHeroes[0]);
        PlayerData left = ApplicationData.CurrentGameData.PlayerGameData.Single();
        // The remaining player keeps playerId 1, but its data index and its hero's index are both
        // renumbered to 0.
        Assert.Equal((1, 0, 0), (left.playerId, left.playerDataIndex, spawn.currentPlayerHeroes[1].playerDataIndex));
        Assert.Equal(1f, Time.timeScale);
    }

    public void Dispose()
    {
        ApplicationData.CurrentGameData = null;
    }
}
