/*
 * Checks how PlayerHero's experience calls feed the GameLoadOut screen: a kill or quest action is
 * recorded while a hand-built round or section controller is the instance, and the load-out then
 * shows the experience tokens and level bars and stores the new level, leftover experience and
 * ability points in tempPlayerData. The last test sets ExperiencePoints on a PlayerData directly.
 */
using UnityEngine;
using Xunit;

public class ExperienceTests
{
    // A hero and a slain monster as prefabs (no lifecycle), for PlayerHero's own experience calls.
    static (PlayerHero hero, GameCharacter monster) HeroAndMonster(Monster.MonsterType type)
    {
        PlayerHero hero = Build.Prefab("Hero").AddComponent<PlayerHero>();
        GameObject monster = Build.Prefab(type.ToString());
        monster.AddComponent<Monster>().monsterType = type;
        return (hero, monster.AddComponent<MeleeAI>());
    }

    [Fact]
    public void AMonsterKillAndAQuestActionBecomeExperienceAndALevelAfterTheRound()
    {
        GameData game = new GameData { CurrentGameMode = GameMode.ModeType.TournamentRookie };
        game.PlayerGameData = new[] { new PlayerData(0, 0, 0, 0), new PlayerData(1, 1, 1, 1) };
        game.NewGameRound();
        ApplicationData.CurrentGameData = game;
        // The experience calls below run while this hand-built controller, holding the game data
        // and the WitchesEye quest, is TournamentController.instance; it is cleared before the
        // load-out.
        TournamentController round = Build.Prefab("Round").AddComponent<TournamentController>();
        round.gameData = game;
        round.questMode = QuestMode.QuestType.WitchesEye;
        TournamentController.instance = round;
        var (hero, king) = HeroAndMonster(Monster.MonsterType.Goblin_King);
        hero.OnExperience(king);
        hero.WitchesEyePickUp();
        TournamentController.instance = null;

        Host.Load("GameLoadOut");
        string shown = Host.Run("wait 3", "show");
        // 25 + 5 = 30 experience: the first 25 take P0 from level 1 to 2, leaving 5 of the 50 the
        // next level needs; P1 earned nothing and stays at 0/25.
        Assert.Contains("Experience/P0/Token0/Title: Goblin King\nCanvas/Experience/P0/Token0/Xp: 25xp", shown);
        Assert.Contains("Experience/P0/Token1/Title: Witches Eye\nCanvas/Experience/P0/Token1/Xp: 5xp", shown);
        Assert.Contains("Experience/P0/LevelBar/Level: 2\nCanvas/Experience/P0/LevelBar/Points: 5/50", shown);
        Assert.Contains("Experience/P1/LevelBar/Level: 1\nCanvas/Experience/P1/LevelBar/Points: 0/25", shown);
        // After A, player 0's dug-out shows TRAINER.
        Assert.Contains("P0/DugOut/TRAINER", Host.Run("press 0 A", "wait 0.1", "show"));
        PlayerData player = GameLoadOutController.instance.tempPlayerData[0];
        Assert.Equal((2, 5, 2), (player.HeroLevel, player.ExperiencePoints, player.AbilityPoints));
    }

    [Fact]
    public void ExperienceStopsAtLevelTen()
    {
        GameData game = new GameData { CurrentGameMode = GameMode.ModeType.Gauntlet };
        // Level 9 with 200 experience already banked, plus two 25-point Goblin King kills, which
        // the load-out groups into one x2 token worth 50.
        game.PlayerGameData = new[] { new PlayerData(0, 0, 0, 0) { HeroLevel = 9, curPlayerExperience = 200 } };
        ApplicationData.CurrentGameData = game;
        GauntletController section = Build.Prefab("Section").AddComponent<GauntletController>();
        section.gameData = game;
        GauntletController.instance = section;
        var (hero, king) = HeroAndMonster(Monster.MonsterType.Goblin_King);
        hero.OnExperience(king);
        hero.OnExperience(king);
        GauntletController.instance = null;
        game.SectionComplete();
        game.SectionComplete();
        game.SectionComplete();

        Host.Load("GameLoadOut");
        string shown = Host.Run("wait 3", "show");
        Assert.Contains("Experience/P0/Token0/Xp: 50xp\nCanvas/Experience/P0/Token0/Count: x2", shown);
        // Level 10 is the cap: the bar shows MAX and the stored experience is 0.
        Assert.Contains("Experience/P0/LevelBar/Level: 10\nCanvas/Experience/P0/LevelBar/Points: MAX", shown);
        PlayerData player = GameLoadOutController.instance.tempPlayerData[0];
        Assert.Equal((10, 0, 2), (player.HeroLevel, player.ExperiencePoints, player.AbilityPoints));
    }

    [Fact]
    public void ExperienceTurnsIntoLevelsAndAbilityPoints()
    {
        var player = new PlayerData();
        // 80 = 25 (level 1 to 2) + 50 (level 2 to 3) + 5, so the setter leaves level 3 with 5
        // points over.
        player.ExperiencePoints = 80;
        Assert.Equal((3, 5, 3), (player.HeroLevel, player.ExperiencePoints, player.AbilityPoints));
    }
}
