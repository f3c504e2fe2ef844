/*
 * Runs item pickup, stacking, loot rolls, stat bonuses and item effects inside a Gauntlet level,
 * driven through the Host command runner. Each test calls Spawn first, which installs the game
 * data, loads the scene, plays through the intro and stores the data and player 0's hero in
 * fields. The Dummy helper and the assertions on data.PlayerGameData read those fields, so they
 * only work after Spawn. Effects are set off either by calling game methods directly or by
 * pressing buttons and waiting. They are then checked through scene objects, the "show" output
 * text and the item ids written to each player. Dispose clears the shared static game data
 * afterwards.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class ItemTests : IDisposable
{
    /// <summary>
    /// Tests read PlayerGameData from this object to see which item ids each player ended up with.
    /// </summary>
    GameData data;
    PlayerHero hero;

    // A Gauntlet level (section 2, seed 7) played through its intro; the heroes (Drake) spawn with player 0's items; tweak may change the item prefabs first.
    void Spawn(int players, Action tweak, params ItemType[] items)
    {
        data = new GameData { CurrentGameMode = GameMode.ModeType.Gauntlet, DungeonSection = 2, GameSeed = 7 };
        // Player i gets PlayerData(i, i, 0, 0) as Drake, so with two players player 1 is an
        // identical hero with no items, used as the baseline in the stat tests.
        data.PlayerGameData = Enumerable.Range(0, players).Select(i => new PlayerData(i, i, 0, 0) { Hero = HeroType.Drake }).ToArray();
        // Only player 0 receives items, stored as int ids, and duplicates are kept, so two
        // TrollTotems add two ids.
        data.PlayerGameData[0].PlayerItemIds.AddRange(items.Select(t => (int)t));
        ApplicationData.CurrentGameData = data;
        Host.Load("Gauntlet");
        // The tweak runs after the scene loads but before "wait 7" brings the heroes in, so
        // changes to atlas item prefabs show up on the items the hero is spawned with.
        if (tweak != null) tweak();
        Host.Run("wait 7");
        // Fails early if seven seconds were not enough to leave the intro.
        Assert.Equal(GauntletController.GameState.Game, GauntletController.instance.gameState);
        hero = PlayerSpawnController.instance.currentPlayerHeroes[0];
        // Reseeds Unity's random generator once setup is done, so the rolls and procs each test
        // relies on start from the same state.
        UnityEngine.Random.seed = 1;
    }

    /// <summary>
    /// Offsets are relative to the hero, so Dummy(0, -20) puts a 500-health dummy 20 units below
    /// it. It needs hero, which Spawn sets.
    /// </summary>
    GameCharacter Dummy(float x, float y) => Host.Dummy(hero.transform.position + new Vector3(x, y, 0));

    static Item Loose()
    {
        // A loose item is one with no parent transform, while worn items sit under the hero. The
        // result is null when nothing is loose.
        return UnityEngine.Object.FindObjectsOfType<Item>().FirstOrDefault(i => i.transform.parent == null);
    }

    public void Dispose()
    {
        ApplicationData.CurrentGameData = null;
    }

    [Fact]
    public void ABrokenBreakablesItemIsPickedUpIntoPlayerData()
    {
        Spawn(1, null);
        GameObject breakable = UnityEngine.Object.Instantiate(DungeonEnvironmentBuilder.instance.breakableObj, hero.transform.position, Quaternion.identity);
        // The item it drops lands on the hero, so the one-second wait that follows is enough for
        // the pickup.
        breakable.GetComponent<Breakable>().DestroyBreakable(100);
        Item item = Loose();
        Assert.Equal(Item.ItemTier.Tier2, item.itemTier);
        string shown = Host.Run("wait 1", "show");
        Assert.Equal(new[] { (int)item.itemType }, data.PlayerGameData[0].PlayerItemIds);
        // Both the pickup notification's title and the "picked up" message must name the same
        // item.
        Assert.Contains("ItemNotification(Clone)/Title: " + item.itemName, shown);
        Assert.Contains("picked up " + item.itemName, shown);
    }

    [Fact]
    public void ASecondStackableItemRaisesTheStackOfTheFirst()
    {
        Spawn(1, null, ItemType.TrollTotem, ItemType.TrollTotem);
        // Two TrollTotems in the load-out must become one worn item with a stack count of 2, not
        // two items.
        Item[] worn = hero.GetComponentsInChildren<Item>().Where(i => i.itemType == ItemType.TrollTotem).ToArray();
        Assert.Single(worn);
        Assert.Equal(2, worn[0].itemStackCount);
    }

    [Fact]
    public void TheItemRollGivesTheItemToTheHighestRoll()
    {
        Spawn(2, null);
        ItemDropController.instance.BreakableDrop(hero.transform.position, 100);
        ItemType type = Loose().itemType;
        string[] shown = Host.Run("wait 2.2", "show").Split('\n');
        // Each roll is the last space-separated token of its "Canvas/ItemRoll/Roll{i}/Roll:" line;
        // for example "…/Roll0/Roll: 57" gives 57. Single fails if the line is missing or appears
        // twice.
        int[] rolls = Enumerable.Range(0, 2).Select(i => int.Parse(shown.Single(l => l.StartsWith("Canvas/ItemRoll/Roll" + i + "/Roll:")).Split(' ').Last())).ToArray();
        // With equal rolls this expects player 1 to win.
        int winner = rolls[0] > rolls[1] ? 0 : 1;
        Assert.Contains("Canvas/ItemRoll/Roll" + winner + "/Winner: Winner!", shown);
        Assert.DoesNotContain("Canvas/ItemRoll/Roll" + (1 - winner) + "/Winner: Winner!", shown);
        Assert.Equal(new[] { (int)type }, data.PlayerGameData[winner].PlayerItemIds);
        Assert.Empty(data.PlayerGameData[1 - winner].PlayerItemIds);
    }

    [Fact]
    public void ItemsStillRollingOrQueuedAtTheLevelsEndGoToARollWinner()
    {
        Spawn(2, null);
        ItemDropController.instance.BreakableDrop(hero.transform.position, 100);
        ItemDropController.instance.BreakableDrop(hero.transform.position, 100);
        Host.Run("wait 1");
        // After one second neither drop has gone to a player, so the roll or queue is still open
        // when LevelComplete settles both.
        Assert.Equal(0, data.PlayerGameData.Sum(p => p.PlayerItemIds.Count));
        GauntletController.instance.LevelComplete();
        Assert.Equal(2, data.PlayerGameData.Sum(p => p.PlayerItemIds.Count));
    }

    [Fact]
    public void PassiveItemsFromTheLoadOutRaiseTheHerosStats()
    {
        Spawn(2, null, ItemType.Jerkin, ItemType.ShortSword, ItemType.PixieBoots);
        PlayerHero plain = PlayerSpawnController.instance.currentPlayerHeroes[1];
        // Player 1's unequipped Drake is the baseline. A baseline armour of 10 must give 17 with
        // the three items, and a damage of 10 must give 13.
        Assert.Equal(plain.Armour + 6 + 1, hero.Armour);
        Assert.Equal(plain.Damage + 3, hero.Damage);
        Assert.True(hero.MoveSpeed > plain.MoveSpeed);
    }

    [Fact]
    public void TrollTotemRaisesTheHerosMaxHealth()
    {
        Spawn(2, null, ItemType.TrollTotem);
        PlayerHero plain = PlayerSpawnController.instance.currentPlayerHeroes[1];
        Assert.Equal(plain.MaxHealth + 20, hero.MaxHealth);
    }

    [Fact]
    public void StormHelmStrikesAMonsterWithBoltsWhenTheHeroIsHit()
    {
        // procChance is set on the atlas prefab before the heroes spawn. Four dummies stand 24
        // units away in each direction, and the hit carries IgnoreEvade so it always lands.
        Spawn(1, () => ItemAtlas.instance.GetItem(ItemType.StormHelm).GetComponent<ItemStormHelm>().procChance = 100, ItemType.StormHelm);
        GameCharacter[] around = { Dummy(0, 24), Dummy(24, 0), Dummy(0, -24), Dummy(-24, 0) };
        hero.OnHit(around[0], 1, AttackType.Physical, null, new[] { new AttackEffect { effectType = AttackEffectType.IgnoreEvade } });
        Host.Run("wait 0.1");
        Assert.Contains(around, m => m.Health < 500);
    }

    [Fact]
    public void CleaverAddsItsBonusToDamageDealtToMonsters()
    {
        Spawn(1, null, ItemType.Cleaver);
        GameCharacter monster = Dummy(0, -20);
        Host.Run("press 0 A", "wait 0.3");
        // Damage taken is 500 minus the dummy's health. With hero.Damage at 10 the dummy must drop
        // to 486.
        Assert.Equal(hero.Damage + 4, 500 - monster.Health);
    }

    [Fact]
    public void LuckyCatsHalvedDropRateMakesAMonsterItKillsDrop()
    {
        Spawn(1, () => ItemAtlas.instance.GetItem(ItemType.LuckyCat).GetComponent<ItemLuckyCat>().dropRateInc = 200, ItemType.LuckyCat);
        // A dropRateInc of 200 must show up as a DropRateIncrease of 100.
        Assert.Equal(100, hero.DropRateIncrease);
        GameCharacter rat = GameCharacterAtlas.instance.GetMonsterObject(Monster.MonsterType.Rat).GetComponent<GameCharacter>();
        rat.transform.position = hero.transform.position + new Vector3(0, -20, 0);
        Host.Run("wait 0.05");
        // Health is set to 1 after a short wait with the rat in place, so the single attack below
        // kills it.
        rat.Health = 1;
        Host.Run("press 0 A", "wait 0.3");
        Assert.False(rat.alive);
        Assert.NotNull(Loose());
    }

    [Fact]
    public void VampiricCloakStealsLifeOnEveryAttack()
    {
        Spawn(1, null, ItemType.VampiricCloak);
        hero.Health -= 10;
        Dummy(0, -20);
        Host.Run("press 0 A", "wait 0.3");
        // The hero starts 10 below max, so any gain from the one attack passes this check.
        Assert.True(hero.Health > hero.MaxHealth - 10);
    }

    [Fact]
    public void ADroppedHealthPotionHealsAHurtHeroByItsTier()
    {
        Spawn(1, null);
        while (UnityEngine.Object.FindObjectOfType<ItemHealthPotion>() == null) ItemDropController.instance.ChestDrop(new Vector3(0, 500, 0));
        ItemHealthPotion potion = UnityEngine.Object.FindObjectOfType<ItemHealthPotion>();
        potion.transform.position = hero.transform.position;
        hero.Health -= 30;
        Host.Run("wait 1");
        // Losing 30 and ending at 10 below max means the potion healed 20, and the destroyed
        // potion compares equal to null.
        Assert.Equal(hero.MaxHealth - 10, hero.Health);
        Assert.True(potion == null);
    }
}
