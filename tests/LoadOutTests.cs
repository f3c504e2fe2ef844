/*
 * Drives the load-out scene through controller commands in Gauntlet, Rookie and Tournament modes.
 * It checks interface states, the "show" text and the PlayerData written back to ApplicationData.
 * Load installs a GameData with the chosen mode, loads GameLoadOut and waits 0.1 s before handing
 * back the controller. JoinAndPick builds on Load for the Gauntlet tests that begin in the dugout.
 * Menus are moved through with the Down sequence and A/B presses, and timed phases are passed with
 * long waits.
 */
using System.Linq;
using Xunit;
using State = PlayerInterfaceController.InterfaceState;

public class LoadOutTests
{
    /// <summary>
    /// One step down: the stick is held down for 0.02 s, released, then given 0.2 s to settle.
    /// Chaining it three times moves three entries.
    /// </summary>
    static readonly string[] Down = { "move 0 0 -1", "wait 0.02", "move 0 0 0", "wait 0.2" };

    static GameLoadOutController Load(GameMode.ModeType mode, params PlayerData[] players)
    {
        ApplicationData.CurrentGameData = new GameData { CurrentGameMode = mode };
        // PlayerGameData is only replaced when players are passed in, so other tests keep whatever
        // the new GameData starts with.
        if (players.Length > 0) ApplicationData.CurrentGameData.PlayerGameData = players;
        Host.Load("GameLoadOut");
        Host.Run("wait 0.1");
        return GameLoadOutController.instance;
    }

    // Gauntlet: player 0 joins, picks a hero and opens the dugout.
    static PlayerData JoinAndPick()
    {
        GameLoadOutController loadOut = Load(GameMode.ModeType.Gauntlet);
        // The first A joins player 0 and the second picks the shown hero. The returned PlayerData
        // is read later to check spending.
        Host.Run("press 0 A", "wait 0.1", "press 0 A", "wait 0.1");
        return loadOut.playerInterfaceControllers[0].ThisPlayerData;
    }

    [Fact]
    public void GauntletHeroSelectToReadyLoadsTheGauntletWithThePlayerData()
    {
        GameLoadOutController loadOut = Load(GameMode.ModeType.Gauntlet);
        Host.Run("press 0 A", "wait 0.1");
        HeroType first = loadOut.playerInterfaceControllers[0].heroInterfaceObj.GetComponent<HeroInterface>().curPlayerHero;
        // Hero ids wrap over eight values, so hero 7 is followed by hero 0.
        HeroType next = (HeroType)(((int)first + 1) % 8);
        string shown = Host.Run("move 0 1 0", "wait 0.1", "move 0 0 0", "wait 0.3", "show");
        Assert.Contains("P0/Hero/Name: " + next, shown);
        Assert.Contains("P0/Hero/Ability1/Name: " + AbilityAtlas.instance.GetAbilityPrefab(HeroBase.GetHeroBaseFromType(next).Ability1).GetComponent<Ability>().abilityName, shown);
        // Confirming the hero must open the dugout with READY shown.
        Assert.Contains("P0/DugOut/READY", Host.Run("press 0 A", "wait 0.1", "show"));
        // Three Downs reach the entry that the next A confirms, after which the Gauntlet scene
        // must be loaded.
        Host.Run(Down.Concat(Down).Concat(Down).ToArray());
        Assert.StartsWith("scene: Gauntlet", Host.Run("press 0 A", "wait 1", "show"));

        PlayerData written = ApplicationData.CurrentGameData.PlayerGameData.Single();
        // The single written player must be id 0 with the chosen hero, on team Dragon, with index
        // 0 and team id 0. StartingPlayerData must hold the same hero.
        Assert.Equal((0, next, Team.Dragon, 0, 0), (written.playerId, written.Hero, written.Team, written.playerDataIndex, written.teamId));
        Assert.Equal(next, ApplicationData.CurrentGameData.StartingPlayerData.Single().Hero);
    }

    // Rookie: a team pick opens the hero panel on a hero, and never on one a player has taken.
    [Fact]
    public void RookieTeamSelectOpensTheHeroPanelOnAHeroNoOneHasTaken()
    {
        GameLoadOutController loadOut = Load(GameMode.ModeType.TournamentRookie);
        // Both players join, then player 0 makes the team pick that opens its hero panel.
        Host.Run("press 0 A", "press 1 A", "wait 0.1", "press 0 A", "wait 0.1");
        HeroType first = loadOut.playerInterfaceControllers[0].heroInterfaceObj.GetComponent<HeroInterface>().curPlayerHero;
        Assert.Contains("P0/Hero/Name: " + first, Host.Run("show"));

        Host.Run("press 0 A", "wait 0.1", "press 1 A", "wait 0.1");
        HeroType second = loadOut.playerInterfaceControllers[1].heroInterfaceObj.GetComponent<HeroInterface>().curPlayerHero;
        // Player 1's panel must open on a hero other than player 0's.
        Assert.NotEqual(first, second);
        Assert.Contains("P1/Hero/Name: " + second, Host.Run("show"));
    }

    [Fact]
    public void TrainerSpendsAPointOnTheAbilityAndRefusesWithNoneLeft()
    {
        PlayerData player = JoinAndPick();
        string shown = Host.Run("press 0 A", "wait 0.1", "press 0 A", "wait 0.1", "show");
        // Spending the one available point takes the first ability to level 1 and leaves 0 points,
        // which the trainer text and gauge also show.
        Assert.Equal(new[] { 1, 0, 0, 0 }, player.HeroAbilityLevels);
        Assert.Equal(0, player.AbilityPoints);
        Assert.Contains("P0/Trainer/Points: 0", shown);
        Assert.Contains("P0/Trainer/Gauge/Rank1", shown);

        // A further attempt on the next ability with no points left changes neither the levels nor
        // the points.
        Host.Run(Down.Concat(new[] { "press 0 A", "wait 0.1" }).ToArray());
        Assert.Equal(new[] { 1, 0, 0, 0 }, player.HeroAbilityLevels);
        Assert.Equal(0, player.AbilityPoints);
    }

    [Fact]
    public void ShopSellsWhatTheGoldCoversIntoTheInventoryAndRefusesTheRest()
    {
        PlayerData player = JoinAndPick();
        Host.Run(Down.Concat(new[] { "press 0 A", "wait 0.1", "press 0 A", "wait 0.1" }).Concat(Down).Concat(new[] { "press 0 A", "wait 0.1" }).ToArray());
        Assert.Equal(1, player.Gold);
        // The bought items are stored as int ids in purchase order, leaving 1 gold.
        Assert.Equal(new[] { (int)ItemType.Jerkin, (int)ItemType.PixieBoots }, player.PlayerItemIds);

        string refused = Host.Run(Down.Concat(new[] { "press 0 A", "wait 0.1", "show" }).ToArray());
        // The next entry, CAT EARS, is not bought with 1 gold, so both the gold and the two-item
        // count stay the same.
        Assert.Contains("P0/Shop/Title: CAT EARS", refused);
        Assert.Contains("P0/Card/Gold: 1", refused);
        Assert.Equal(2, player.PlayerItemIds.Count);

        // B leaves the shop, and the inventory then shows Jerkin, the first item bought.
        string inventory = Host.Run(new[] { "press 0 B", "wait 0.1" }.Concat(Down).Concat(new[] { "press 0 A", "wait 0.1", "show" }).ToArray());
        Assert.Contains("P0/Inventory/Title: Jerkin", inventory);
    }

    [Fact]
    public void TournamentGoesFromTotemsThroughTimedHeroPicksToTheDugoutCountdown()
    {
        // Players 0 and 2 are on opposing teams, so controller slot 1 has no player and stays in
        // the Null state.
        GameLoadOutController loadOut = Load(GameMode.ModeType.Tournament,
            new PlayerData { playerId = 0, playerDataIndex = 0, Team = Team.Dragon },
            new PlayerData { playerId = 2, playerDataIndex = 1, Team = Team.Viper });
        PlayerInterfaceController[] players = { loadOut.playerInterfaceControllers[0], loadOut.playerInterfaceControllers[2] };
        Assert.All(players, p => Assert.Equal(State.Totem, p.CurrentInterfaceState));
        Assert.Equal(State.Null, loadOut.playerInterfaceControllers[1].CurrentInterfaceState);

        Host.Run("wait 3");
        // After three seconds exactly one player is picking, while the other waits on the totem
        // with the pick coin shown.
        PlayerInterfaceController picking = players.Single(p => p.CurrentInterfaceState == State.HeroSelect);
        PlayerInterfaceController waiting = players.Single(p => p != picking);
        Assert.Equal(State.Totem, waiting.CurrentInterfaceState);
        Assert.True(waiting.totemInterfaceObj.GetComponent<TotemInterface>().pickCoin.gameObject.activeSelf);
        Assert.Contains("P" + picking.playerId + "/Hero/Timer: 1", Host.Run("show"));

        Host.Run("press " + picking.playerId + " A", "wait 0.1");
        Assert.Equal(State.WaitForDugOut, picking.CurrentInterfaceState);
        Assert.Equal(State.HeroSelect, waiting.CurrentInterfaceState);

        // Seventeen seconds cover the waiting player's timed pick with no input from it, and the
        // two heroes must differ.
        Host.Run("wait 17");
        Assert.All(players, p => Assert.Equal(State.Dugout, p.CurrentInterfaceState));
        Assert.NotEqual(picking.ThisPlayerData.Hero, waiting.ThisPlayerData.Hero);
        // The countdown must read between 40 and 59 seconds, and 61 more seconds must land in the
        // Tournament scene.
        Assert.Matches("P0/Countdown/Time: [45][0-9]\n", Host.Run("show"));
        Assert.StartsWith("scene: Tournament", Host.Run("wait 61", "show"));
    }
}
