/*
 * Plays two-player tournament rounds, with player 0 on the Dragon team and player 1 on Griffon.
 * Each round starts from game data with seed 5 and an optional count of earlier Griffon wins,
 * loads the Tournament scene and advances until the Game state. The helpers read heroes and quest
 * objects from the spawn controller and dungeon builder singletons, kill a hero with 1000 damage,
 * and read scores and the countdown from the "show" text. The tests cover each quest's scoring,
 * respawn, the end of the timer, a third win and sudden death.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Quest = QuestMode.QuestType;

public class TournamentTests : System.IDisposable
{
    // A round of the quest between player 0 (Dragon) and player 1 (Griffon) on a fixed seed, run until play starts.
    static TournamentController Round(Quest quest, int griffonWins = 0)
    {
        GameData data = new GameData { CurrentQuestMode = quest, GameSeed = 5 };
        data.PlayerGameData = new[] { new PlayerData(0, 0, 0, 0), new PlayerData(1, 1, 1, 1) };
        // Setting earlier wins for Griffon lets a test start one win away from the game's end, for
        // example 2 before the third win.
        data.ScoreData.TeamWinCount[1] = griffonWins;
        ApplicationData.CurrentGameData = data;
        Host.Load("Tournament");
        // 7.5 s is enough to reach the Game state, which the next line asserts.
        Host.Run("wait 7.5");
        Assert.Equal(TournamentController.GameState.Game, TournamentController.instance.gameState);
        return TournamentController.instance;
    }

    static PlayerHero Hero(int id) { return PlayerSpawnController.instance.currentPlayerHeroes[id]; }

    /// <summary>
    /// 1000 damage kills a hero outright; a null killer means a death not caused by any player.
    /// </summary>
    static void Kill(int id, GameCharacter killer) { Hero(id).DealDamage(1000, killer, Hero(id).transform.position); }

    static string Scores() { return Host.Run("show"); }

    /// <summary>
    /// Takes the digits after "Countdown/Time: " from the show text; the parse fails if that line
    /// is missing.
    /// </summary>
    static int Timer() { return int.Parse(System.Text.RegularExpressions.Regex.Match(Scores(), "Countdown/Time: (\\d+)").Groups[1].Value); }

    // Puts the hero on the object and runs a few frames for its trigger.
    static void Touch(PlayerHero hero, GameObject obj)
    {
        hero.transform.position = obj.transform.position;
        Host.Run("wait 0.1");
    }

    static GameObject QuestObj(int i) { return DungeonEnvironmentBuilder.instance.currentQuestObjs[i]; }

    // Opens every door, as heroes do with A, so every zone is shown and active.
    static void OpenAll()
    {
        // The search repeats until it finds no Door, so a door found on a later pass is opened
        // too. The loop ends only once OpenDoor removes doors from the search.
        for (Door[] doors; (doors = Object.FindObjectsOfType<Door>()).Length > 0;)
            foreach (Door door in doors) door.OpenDoor();
    }

    public void Dispose() { ApplicationData.CurrentGameData = null; }

    [Fact]
    public void DeathmatchKillScoresForTheKillerAndADeathByNoPlayerCostsAPoint()
    {
        Round(Quest.DeathMatch);
        Kill(1, Hero(0));
        Assert.Contains("Teams/Dragon/Score: 01", Scores());
        Host.Run("wait 6");
        // A death with no killer takes Dragon from 1 back to 0.
        Kill(0, null);
        Assert.Contains("Teams/Dragon/Score: 00", Scores());
    }

    [Fact]
    public void AFlagCarriedHomeScoresAndGoesBackToItsBase()
    {
        Round(Quest.CaptureTheFlag);
        Vector3 home = QuestObj(0).transform.position;
        Touch(Hero(1), QuestObj(0));
        // The hero carries the flag as its parent.
        Assert.Equal(Hero(1).transform, QuestObj(0).transform.parent);
        Touch(Hero(1), QuestObj(1));
        Assert.Contains("Teams/Griffon/Score: 01", Scores());
        Assert.Equal(home, QuestObj(0).transform.position);
    }

    [Fact]
    public void ALapOfRaceFlagsInOrderScoresOnce()
    {
        Round(Quest.Race);
        OpenAll();
        // Flag 2 is refused while flag 1 is still due.
        Assert.False(Hero(0).RaceFlagCapture(2));
        // Race flags 1, 2 and 3 are quest objects 0, 1 and 2.
        foreach (int flag in new[] { 1, 2, 3 }) Touch(Hero(0), QuestObj(flag - 1));
        Assert.Contains("Teams/Dragon/Score: 01", Scores());
        // After the lap, the next flag due is 1 again.
        Assert.Equal(1, Hero(0).currentRaceFlag);
    }

    [Fact]
    public void AnObeliskHeldScoresEverySixSeconds()
    {
        Round(Quest.Obelisk);
        OpenAll();
        Hero(1).transform.position = QuestObj(0).transform.position + new Vector3(0, -16, 0);
        // Nine seconds holds one six-second interval, so the score is exactly 1.
        Host.Run("wait 9");
        Assert.Contains("Teams/Griffon/Score: 01", Scores());
        Assert.Equal(1, DungeonEnvironmentBuilder.instance.currentObelisks[0].curTeamId);
    }

    [Fact]
    public void TheWitchesEyeScoresEveryThreeSecondsAndCostsTheCarrierHealth()
    {
        Round(Quest.WitchesEye);
        // Hero 1 interacts with every Chest in the scene before touching the eye.
        foreach (Chest chest in EngineHost.Objects.Select(o => o.GetComponent<Chest>()).Where(c => c != null)) chest.Interact(Hero(1));
        int health = Hero(1).Health;
        Touch(Hero(1), QuestObj(0));
        Assert.Equal(Hero(1).transform, QuestObj(0).transform.parent);
        Host.Run("wait 3");
        Assert.Contains("Teams/Griffon/Score: 01", Scores());
        // The carrier loses 10% of MaxHealth, rounded, for each three-second score.
        Assert.Equal(health - Mathf.RoundToInt(Hero(1).MaxHealth * 0.1f), Hero(1).Health);
    }

    [Fact]
    public void TheHillHeldScoresOnceItsZoneIsOpen()
    {
        Round(Quest.KingOfTheHill);
        GameObject goblin = QuestObj(0);
        Hero(0).transform.position = goblin.transform.position;
        Host.Run("wait 3.1");
        // Standing on the goblin for more than three seconds scores nothing while its zone is
        // still closed.
        Assert.Contains("Teams/Dragon/Score: 00", Scores());
        OpenAll();
        // A floor object at the goblin's position shows that the zone is now revealed.
        Assert.Contains(EngineHost.Objects, o => o.name.EndsWith(" - Floor") && (Vector2)o.transform.position == (Vector2)goblin.transform.position);
        Host.Run("wait 3.1");
        Assert.Contains("Teams/Dragon/Score: 01", Scores());
    }

    [Fact]
    public void AKilledHeroRespawnsAfterTheRespawnTime()
    {
        TournamentController round = Round(Quest.CaptureTheFlag);
        Vector3 flagHome = QuestObj(0).transform.position;
        Touch(Hero(1), QuestObj(0));
        Kill(1, Hero(0));
        // Killing the carrier drops the flag, leaving it with no parent.
        Assert.Null(QuestObj(0).transform.parent);
        // Waiting 0.1 s short of the respawn time and then 0.4 s more brackets the respawn.
        Host.Run("wait " + (round.GetRespawnTime() - 0.1f));
        Assert.False(Hero(1).alive);
        Host.Run("wait 0.4");
        Assert.True(Hero(1).alive);
        Assert.Equal(PlayerSpawnController.instance.RespawnPlayerPosition(ApplicationData.CurrentGameData.PlayerGameData[1]), Hero(1).transform.position);
    }

    [Fact]
    public void TheTimersEndNamesTheWinnerBooksTheRoundAndGoesToTheLoadOutExperience()
    {
        Round(Quest.Race);
        // One point for Dragon decides the round when the timer runs out.
        Hero(0).HillCapture();
        int timer = Timer();
        Host.Run("wait 5");
        Assert.Equal(timer - 5, Timer());
        Assert.Contains("Victory/RoundWin: DRAGON WINS!", Host.Run("wait 118", "show"));
        ScoreData score = ApplicationData.CurrentGameData.ScoreData;
        // Dragon has 1 win and Griffon 0, with Dragon's single recorded round score of 1 and a
        // game score of 0.
        Assert.Equal((1, 0, 1, 0), (score.TeamWinCount[0], score.TeamWinCount[1], score.TeamScoreHistory[0].Single(), score.TeamGameScore[0]));
        // Every quest object has been destroyed, which Unity's == reports as null.
        Assert.All(DungeonEnvironmentBuilder.instance.currentQuestObjs, flag => Assert.True(flag == null));
        Assert.Equal(Quest.Null, ApplicationData.CurrentGameData.CurrentQuestMode);
        string loadOut = Host.Run("wait 12", "show");
        Assert.StartsWith("scene: GameLoadOut", loadOut);
        Assert.Contains("Experience/P0/Continue", loadOut);
    }

    [Fact]
    public void TheThirdWinGivesTheWinnerAndLoserScreens()
    {
        // With two earlier wins, this round's win is Griffon's third.
        Round(Quest.Obelisk, griffonWins: 2);
        Hero(1).HillCapture();
        Assert.Contains("Victory/RoundWin: GRIFFON WINS!", Host.Run("wait 123", "show"));
        string end = Host.Run("wait 12", "show");
        Assert.Contains("P0/GameOver/Header: DEFEAT", end);
        Assert.Contains("P1/GameOver/Header: VICTORY", end);
    }

    [Fact]
    public void ATieGoesToSuddenDeathWhereTheLastTeamStandingWinsWithoutRespawns()
    {
        Round(Quest.DeathMatch);
        // Neither team scores in 120 s, so the tie leads to sudden death.
        Assert.Contains("Quest: SUDDEN DEATH", Host.Run("wait 120", "show"));
        Assert.Equal(TournamentController.GameState.SuddenDeath, TournamentController.instance.gameState);
        Host.Run("wait 1");
        Kill(1, Hero(0));
        // In sudden death a kill adds no score.
        Assert.Contains("Teams/Dragon/Score: 00", Scores());
        Assert.Contains("Victory/RoundWin: DRAGON WINS!", Host.Run("wait 5", "show"));
        // The hero killed in sudden death does not respawn.
        Assert.False(Hero(1).alive);
    }
}
