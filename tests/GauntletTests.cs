/*
 * Drives whole Gauntlet runs through the scene host: Play loads a run at a chosen section and
 * level and waits out the intro, Exit opens every door and uses the exit, and the tests then read
 * ApplicationData.CurrentGameData and the "show" text. They cover level and section progress, the
 * game-over and victory panels, the best time kept in PlayerPrefs, and how ejecting players
 * affects when a level ends.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class GauntletTests
{
    // Loads "Gauntlet" for a run of players (one by default) at section/level and plays through the intro.
    static PlayerHero Play(int section, int level, float time = 0f, int players = 1)
    {
        ApplicationData.CurrentGameData = new GameData { CurrentGameMode = GameMode.ModeType.Gauntlet, DungeonSection = section, DungeonLevel = level, GauntletTime = time };
        // Player i gets PlayerData(i, i, i, i), so each player's arguments match its index.
        ApplicationData.CurrentGameData.PlayerGameData = Enumerable.Range(0, players).Select(i => new PlayerData(i, i, i, i)).ToArray();
        Host.Load("Gauntlet");
        // Seven seconds covers the level intro; the assertion stops the test if the game has not
        // reached the Game state.
        Host.Run("wait 7");
        Assert.Equal(GauntletController.GameState.Game, GauntletController.instance.gameState);
        return PlayerSpawnController.instance.currentPlayerHeroes[0];
    }

    static void Place(PlayerHero hero, Vector3 position)
    {
        hero.transform.position = position;
        // The transform and the Rigidbody2D are both moved so the physics body does not keep the
        // old spot; the wait lets a few frames run at the new one.
        hero.GetComponent<Rigidbody2D>().position = position;
        Host.Run("wait 0.1");
    }

    // The hero opens every door, walks onto the exit and uses it with A.
    static string Exit(PlayerHero hero)
    {
        while (Object.FindObjectOfType<Door>() != null) Object.FindObjectOfType<Door>().OpenDoor();
        Place(hero, Object.FindObjectOfType<DungeonExit>().transform.position);
        return Host.Run("press " + hero.playerId + " A", "wait 2", "show");
    }

    [Fact]
    public void ExitCompletesTheLevelThenTheSectionGoesToTheLoadOut()
    {
        PlayerHero hero = Play(1, 1);
        // Exiting level 1 of section 1 reloads Gauntlet for level 2, and the run's time has grown
        // during play.
        Assert.StartsWith("scene: Gauntlet", Exit(hero));
        Assert.Equal(2, ApplicationData.CurrentGameData.DungeonLevel);
        Assert.True(ApplicationData.CurrentGameData.GauntletTime > 0.5f);
        Assert.Contains("Canvas/Score/Quest: CAVES LV.2", Host.Run("wait 1.5", "show"));
        // Jumping to level 3 makes this exit the section's last, so the run goes to the load-out
        // as section 2, level 1.
        ApplicationData.CurrentGameData.DungeonLevel = 3;
        Assert.StartsWith("scene: GameLoadOut", Exit(PlayerSpawnController.instance.currentPlayerHeroes[0]));
        Assert.Equal(2, ApplicationData.CurrentGameData.DungeonSection);
        Assert.Equal(1, ApplicationData.CurrentGameData.DungeonLevel);
    }

    // The only hero dies on level 1 of section 2; the game-over panel shows the run's time, then the button is pressed.
    static string WipeAndPress(string button)
    {
        PlayerHero hero = Play(2, 1, 65f);
        // 100000 spike damage kills the only hero at once, which wipes the run.
        hero.OnDamage(GameCharacter.EntityDamageType.SpikeTrap, hero.transform, 100000, AttackType.Physical);
        // GauntletTime started at 65 seconds, 01:05, so only the prefix 01:0 is checked, leaving
        // room for the seconds played.
        Assert.Contains("Canvas/GameOver/Time: 01:0", Host.Run("wait 2.1", "show"));
        Assert.True(ApplicationData.CurrentGameData.Wipe);
        return Host.Run("wait 1", "press 2 " + button, "wait 1.5", "show");
    }

    [Fact]
    public void WipeOffersRetryLoadOutAndQuit()
    {
        Assert.StartsWith("scene: Gauntlet", WipeAndPress("A"));
        // Retry with A restarts the whole run at section 1, level 1, with the time and wipe flag
        // reset, even though the wipe was on section 2.
        Assert.Equal((1, 1, 0f, false), (ApplicationData.CurrentGameData.DungeonSection, ApplicationData.CurrentGameData.DungeonLevel, ApplicationData.CurrentGameData.GauntletTime, ApplicationData.CurrentGameData.Wipe));
        // X leads to the load-out with the section set back to 1, and Y to the menu.
        Assert.StartsWith("scene: GameLoadOut", WipeAndPress("X"));
        Assert.Equal(1, ApplicationData.CurrentGameData.DungeonSection);
        Assert.StartsWith("scene: Menu", WipeAndPress("Y"));
    }

    // Section 4: the hero waits on the shut portal, kills the Goblin King and leaves as the portal opens under it.
    static string WinBossRun(float time)
    {
        PlayerHero hero = Play(4, 1, time);
        Assert.Contains("GoblinKingBossRoom(Clone)/Goblin_King(Clone)", Host.Run("list Goblin_King"));
        // The hero stands on the portal while the king lives; a second later the game is still in
        // the Game state, so the shut portal has not ended the level.
        Place(hero, Object.FindObjectOfType<DungeonBossPortal>().transform.position);
        Host.Run("wait 1");
        Assert.Equal(GauntletController.GameState.Game, GauntletController.instance.gameState);
        Object.FindObjectOfType<GoblinKingAI>().OnDamage(hero, 100000, AttackType.Physical);
        return Host.Run("wait 3.2", "show");
    }

    [Fact]
    public void BossWinShowsTheVictoryPanelAndKeepsTheBestTime()
    {
        // Pointing PlayerPrefs at a deleted temp file starts with no best time saved.
        PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "gauntlet-prefs.txt");
        File.Delete(PlayerPrefs.path);
        // 100 seconds is 01:40; the prefix 01:4 leaves room for the seconds of play, and a first
        // win with no saved prefs is a new record.
        Assert.Contains("Victory/NewRecord/Time: 01:4", WinBossRun(100f));
        Assert.True(ApplicationData.CurrentGameData.Complete);
        Assert.StartsWith("scene: GameLoadOut", Host.Run("wait 1", "press 1 A", "wait 1", "show"));

        string copy = Path.Combine(Path.GetTempPath(), "gauntlet-prefs-copy.txt");
        File.Copy(PlayerPrefs.path, copy, true);
        // The saved prefs hold no GoblinKingKey entry; the copy becomes the prefs file, so the
        // second run starts from the best time the first one saved.
        Assert.DoesNotContain("GoblinKingKey", File.ReadAllText(copy));
        PlayerPrefs.path = copy;
        string slower = WinBossRun(200f);
        // 200 seconds is 03:20, slower than the saved 01:4x, so the panel lists this time and
        // keeps the old best.
        Assert.Contains("Victory/Times/Time: 03:2", slower);
        Assert.Contains("Victory/Times/Best: 01:4", slower);
    }

    // Player p pauses, moves the cursor down to Eject and picks it.
    static void Eject(int p)
    {
        // The stick is held down for 0.1 seconds and released, moving the pause cursor one step to
        // Eject, before A picks it.
        Host.Run("press " + p + " Start", "move " + p + " 0 -1", "wait 0.1", "move " + p + " 0 0", "wait 0.2", "press " + p + " A", "wait 1");
    }

    [Fact]
    public void EjectCountsOnlyTheHeroesStillInsideTowardTheLevelsEnd()
    {
        // Hero 0 has used the exit; ejecting player 1, the only hero left inside, ends the level.
        Exit(Play(1, 1, 0f, 2));
        Eject(1);
        Assert.Equal(2, ApplicationData.CurrentGameData.DungeonLevel);

        Exit(Play(1, 1, 0f, 2));
        // Here the hero that used the exit is the one ejected, so the level waits until hero 1
        // also exits.
        Eject(0);
        Assert.Equal(1, ApplicationData.CurrentGameData.DungeonLevel);
        Exit(PlayerSpawnController.instance.currentPlayerHeroes[1]);
        Assert.Equal(2, ApplicationData.CurrentGameData.DungeonLevel);
    }
}
