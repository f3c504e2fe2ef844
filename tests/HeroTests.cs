/*
 * Plays each hero's four abilities against test dummies in a small scene: Spawn builds a run for
 * one hero type and ability level, lets PlayerSpawnController place the hero and then clears the
 * game data, and Cast sets a fresh dummy a given distance south of the hero, presses a controller
 * button and waits. Assertions read the dummy's health and stun, the hero's position, stats and
 * main attack, and any characters an ability summons. xUnit makes a new instance for each test and
 * calls Dispose after it, which clears ApplicationData.CurrentGameData again.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class HeroTests : System.IDisposable
{
    /// <summary>
    /// The hero from the last Spawn call, or from the capture-the-flag test.
    /// </summary>
    PlayerHero hero;
    /// <summary>
    /// The dummy from the last Cast; the next Cast destroys it first, so only one target is near.
    /// </summary>
    GameCharacter dummy;

    // A room with the hero parts and the character atlas; PlayerSpawnController spawns player 0's hero at node (10, 4), facing south, as the Gauntlet does.
    PlayerHero Spawn(HeroType type, int abilityLevel = 1)
    {
        // The scene holds only the hero parts, the character atlas and a dungeon object with
        // DungeonEnvironmentBuilder.
        EngineHost.RegisterScene("HeroTest", () => { Scenes.AddHeroParts(); Scenes.AddCharacterAtlas(); Build.Add<DungeonEnvironmentBuilder>(Build.Obj("Dungeon")); });
        GameData data = new GameData { CurrentGameMode = GameMode.ModeType.Gauntlet };
        // All four abilities get the same level; level 0 leaves them locked, as the status-icon
        // test shows.
        data.PlayerGameData = new[] { new PlayerData(0, 0, 0, 0) { Hero = type, HeroAbilityLevels = Enumerable.Repeat(abilityLevel, 4).ToArray() } };
        ApplicationData.CurrentGameData = data;
        // Seeding Unity's Random keeps any random rolls in the spawn and casts the same on each
        // run.
        Random.seed = 1;
        Host.Load("HeroTest");
        // The zone's four nodes all sit at (10, 4), so every spawn slot of zone 0 lands on the
        // same node.
        DungeonZone zone = new DungeonZone { nodes = Enumerable.Range(0, 4).Select(i => new DungeonNode { indexX = 10, indexY = 4 }).ToArray() };
        PlayerSpawnController.instance.FirstSpawnPlayers(new DungeonData { dungeonZones = new[] { zone }, teamSpawnZoneId = new[] { 0 } }, GameMode.ModeType.Gauntlet, true);
        Host.Run("wait 1.5");
        // Without game data every character is active, as outside a run.
        ApplicationData.CurrentGameData = null;
        hero = PlayerSpawnController.instance.currentPlayerHeroes[0];
        // Taking 10 health leaves room under MaxHealth, so the exact heals asserted later (+6 for
        // Cosmos, +2 for Freya) can show in full.
        hero.Health -= 10;
        return hero;
    }

    GameCharacter Dummy(float x, float y) => Host.Dummy(hero.transform.position + new Vector3(x, y, 0));

    // Lets the last cast end, presses the button with a fresh dummy that far south of the hero, waits, and returns the dummy.
    GameCharacter Cast(string button, float distance, float seconds = 0.6f)
    {
        // Waiting 1.5 seconds before each cast lets the previous ability finish.
        if (dummy != null) Object.Destroy(dummy.gameObject);
        Host.Run("wait 1.5");
        // Negative y puts the dummy south, the way the hero faces after spawning.
        dummy = Dummy(0, -distance);
        Host.Run("press 0 " + button, "wait " + seconds);
        return dummy;
    }

    public void Dispose()
    {
        ApplicationData.CurrentGameData = null;
    }

    /// <summary>
    /// A character counts as hurt once its health is below its maximum.
    /// </summary>
    static bool Hurt(GameCharacter c) { return c.Health < c.MaxHealth; }

    [Fact]
    public void AlbertShootsDashesSendsTheFairyAndCharms()
    {
        Spawn(HeroType.Albert);
        // Node (10, 4) puts the hero at (0, 14, 0), so later position checks compare against x 0
        // and y 14.
        Assert.Equal(new Vector3(0, 14, 0), hero.transform.position);
        Assert.True(Hurt(Cast("A", 20)));
        GameCharacter dashed = Cast("X", 20);
        // The dash carries the hero from y 14 to below y -40.
        Assert.True(Hurt(dashed) && hero.transform.position.y < -40);
        Assert.True(Hurt(Cast("Y", 30)));
        // A rat from the atlas is put 20 units north, behind the hero; after B it must follow the
        // hero and be on its team.
        AIBase rat = GameCharacterAtlas.instance.GetMonsterObject(Monster.MonsterType.Rat).GetComponent<AIBase>();
        rat.transform.position = hero.transform.position + new Vector3(0, 20, 0);
        Host.Run("press 0 B", "wait 0.1");
        Assert.True(rat.hasFollowMaster);
        Assert.Equal(hero.TeamId, rat.TeamId);
    }

    [Fact]
    public void CosmosSmitesChargesWithHammersHealsAndStunsWithWrath()
    {
        Spawn(HeroType.Cosmos);
        Assert.True(Hurt(Cast("A", 12)));
        GameCharacter hammered = Cast("X", 16, 2f);
        Assert.True(Hurt(hammered) && hero.transform.position.y < -20);
        int health = hero.Health;
        Cast("Y", 16);
        // Healing is checked as an exact gain over the health read just before the cast.
        Assert.Equal(health + 6, hero.Health);
        GameCharacter wrathed = Cast("B", 16, 0.3f);
        Assert.True(Hurt(wrathed) && wrathed.Stunned);
    }

    [Fact]
    public void DrakeBurnsFliesAsThePhoenixLaysFireAndSummonsTheGolem()
    {
        Spawn(HeroType.Drake);
        GameCharacter burnt = Cast("A", 20);
        Assert.True(Hurt(burnt) && burnt.transform.Find("FireEffect(Clone)") != null);
        Assert.True(Hurt(Cast("X", 20)) && hero.transform.position.y < -60);
        Assert.True(Hurt(Cast("Y", 48, 1f)));
        GameCharacter meteor = Cast("B", 6, 0.6f);
        Assert.True(Hurt(meteor) && meteor.Stunned);
        Host.Run("wait 1");
        // Single fails unless exactly one golem exists after B, and that golem must be on the
        // hero's team with 36 health.
        AIBase golem = Object.FindObjectsOfType<AIBase>().Single(a => a.GetComponent<Monster>().monsterType == Monster.MonsterType.Golem);
        Assert.Equal(hero.TeamId, golem.TeamId);
        Assert.Equal(36, golem.Health);
    }

    [Fact]
    public void FreyaShootsBecomesABearDropsATotemAndSummonsWoodkin()
    {
        Spawn(HeroType.Freya);
        Assert.True(Hurt(Cast("A", 20)));
        int maxHealth = hero.MaxHealth;
        Assert.True(Hurt(Cast("X", 20)));
        // The bear form adds 3 max health and swaps the main attack to melee; 3 seconds later both
        // are back.
        Assert.Equal(maxHealth + 3, hero.MaxHealth);
        Assert.IsType<AbilityBasicAttackFreyaMelee>(hero.mainAttack);
        Host.Run("wait 3");
        Assert.Equal(maxHealth, hero.MaxHealth);
        Assert.IsType<AbilityBasicAttackFreyaProjectile>(hero.mainAttack);
        int health = hero.Health;
        Cast("Y", 20, 0.1f);
        Assert.Equal(health + 2, hero.Health);
        Cast("B", 40, 0.1f);
        // Single with no filter needs the woodkin to be the only AIBase in the scene.
        AIBase woodkin = Object.FindObjectsOfType<AIBase>().Single();
        Assert.Equal(Monster.MonsterType.Woodkin, woodkin.GetComponent<Monster>().monsterType);
        Assert.Equal(hero.TeamId, woodkin.TeamId);
    }

    [Fact]
    public void GasketShootsBombsSendsTheChickenAndSetsUpTheGun()
    {
        Spawn(HeroType.Gasket);
        Assert.True(Hurt(Cast("A", 20)));
        Assert.True(Hurt(Cast("X", 20, 0.1f)) && hero.transform.position.y < -40);
        Assert.Single(Object.FindObjectsOfType<BombAttack>());
        Host.Run("wait 1.5");
        // The bomb left by X is gone within 1.5 seconds.
        Assert.Empty(Object.FindObjectsOfType<BombAttack>());
        GameCharacter chickened = Cast("Y", 30, 1.2f);
        Assert.True(Hurt(chickened) && chickened.Stunned);
        Assert.True(Hurt(Cast("B", 40, 2f)));
    }

    [Fact]
    public void LunaChillsMeldsSilencesAndLoosesAStorm()
    {
        Spawn(HeroType.Luna);
        GameCharacter chilled = Cast("A", 20);
        Assert.True(Hurt(chilled) && chilled.transform.Find("ColdEffect(Clone)") != null);
        int evade = hero.Evade;
        Cast("X", 80);
        // The meld is checked only by its +5 to evade.
        Assert.Equal(evade + 5, hero.Evade);
        Assert.True(Cast("Y", 16, 0.1f).Stunned);
        GameCharacter stormed = Cast("B", 30, 0.5f);
        Assert.True(stormed.MaxHealth - stormed.Health >= 2);
    }

    [Fact]
    public void ASecondShadowMeldCastWhileMeldedStillEndsWithTheStartingEvade()
    {
        Spawn(HeroType.Luna, 3);
        int evade = hero.Evade;
        // The second X comes 4.2 seconds in, while the first meld still runs; 7 seconds later
        // evade must be back at its start value, not left raised by the overlap.
        Host.Run("press 0 X", "wait 4.2", "press 0 X", "wait 7");
        Assert.Equal(evade, hero.Evade);
    }

    [Fact]
    public void ColdSlowsTheHerosAttackSpeedUntilItWearsOff()
    {
        Spawn(HeroType.Luna);
        int attackSpeed = hero.AttackSpeed;
        // Cold of 8 from a dummy 40 units south lowers attack speed within 1.1 seconds, and 9 more
        // seconds restore it exactly.
        hero.OnCold(8, Dummy(0, -40));
        Host.Run("wait 1.1");
        Assert.True(hero.AttackSpeed < attackSpeed);
        Host.Run("wait 9");
        Assert.Equal(attackSpeed, hero.AttackSpeed);
    }

    [Fact]
    public void GasketsGunStaysUpForItsTwentySecondLife()
    {
        Spawn(HeroType.Gasket);
        // The gun is still there at 15 seconds and gone by 21, bracketing its 20-second life.
        Host.Run("press 0 B", "wait 15");
        Assert.Single(Object.FindObjectsOfType<GatlingGunAI>());
        Host.Run("wait 6");
        Assert.Empty(Object.FindObjectsOfType<GatlingGunAI>());
    }

    [Fact]
    public void ReginaldStrikesChargesBashesAndCleaves()
    {
        Spawn(HeroType.Reginald);
        // Reginald's block is 9 before any ability is used.
        Assert.Equal(9, hero.Block);
        Assert.True(Hurt(Cast("A", 12)));
        Assert.True(Hurt(Cast("X", 20)) && hero.transform.position.y < -20);
        GameCharacter bashed = Cast("Y", 12, 0.3f);
        Assert.True(Hurt(bashed) && bashed.Stunned);
        Assert.True(Hurt(Cast("B", 8)));
    }

    [Fact]
    public void HelgaChopsWhirlsThrowsAndCries()
    {
        Spawn(HeroType.Helga);
        Assert.True(Hurt(Cast("A", 12)));
        Assert.True(Hurt(Cast("X", 20)) && hero.transform.position.y < -20);
        Assert.True(Hurt(Cast("Y", 20, 0.3f)));
        int maxHealth = hero.MaxHealth;
        Cast("B", 20, 0.1f);
        Assert.Equal(maxHealth + 12, hero.MaxHealth);
        // The cry adds 12 max health and leaves damage reduction at 7.
        Assert.Equal(7, hero.DamageReduction);
    }

    [Fact]
    public void ALockedAbilityOrOneCoolingDownShowsItsStatusOverTheHero()
    {
        // With every ability at level 0, Y shows the Locked icon over the hero.
        Spawn(HeroType.Helga, 0);
        Host.Run("press 0 Y", "wait 0.1");
        Assert.Equal("Locked", hero.playerTag.GetComponentInChildren<FadeInOutImage>().GetComponent<UnityEngine.UI.Image>().sprite.name);
        // A fresh spawn at level 1: the second Y comes 0.1 seconds after the first, inside its
        // cooldown, so the icon reads Cooldown.
        Spawn(HeroType.Helga);
        Host.Run("press 0 Y", "wait 0.1", "press 0 Y", "wait 0.1");
        Assert.Equal("Cooldown", hero.playerTag.GetComponentInChildren<FadeInOutImage>().GetComponent<UnityEngine.UI.Image>().sprite.name);
    }

    [Fact]
    public void AStunHoldsTheHeroForItsDuration()
    {
        Spawn(HeroType.Reginald);
        hero.OnStun(1f);
        // Stunned for 1 second while the stick is held right: at 0.9 seconds x is still 0, and by
        // 1.1 the hero has moved and the stun is over.
        Host.Run("move 0 1 0", "wait 0.9");
        Assert.Equal(0f, hero.transform.position.x);
        Host.Run("wait 0.2");
        Assert.True(hero.transform.position.x > 0f && !hero.Stunned);
    }

    [Fact]
    public void ADeadHeroLeavesACorpseAndIsRevivedInPlace()
    {
        Spawn(HeroType.Luna);
        GameCharacter killer = Dummy(0, -20);
        hero.DealDamage(hero.Health, killer, killer.transform.position);
        Assert.Contains("Luna</color> was killed by Dummy", Host.Run("wait 1.1", "show"));
        // Death sets layer 17 and turns off the collider; revival sets layer 18 and turns it back
        // on.
        Assert.True(!hero.alive && hero.gameObject.layer == 17 && !hero.GetComponent<Collider2D>().enabled);
        Vector3 corpse = hero.transform.position;
        // Spawn cleared the game data, so a Gauntlet run is set again before RessurectPlayer is
        // called.
        ApplicationData.CurrentGameData = new GameData { CurrentGameMode = GameMode.ModeType.Gauntlet };
        PlayerSpawnController.instance.RessurectPlayer(0);
        Host.Run("wait 0.3");
        Assert.True(hero.alive && hero.gameObject.layer == 18 && hero.GetComponent<Collider2D>().enabled);
        Assert.Equal(hero.MaxHealth, hero.Health);
        // Revival is in place: full health at the corpse's position.
        Assert.Equal(corpse, hero.transform.position);
    }

    [Fact]
    public void InACaptureTheFlagRoundAKilledHeroRespawnsAtItsTeamSpawnAfterTheRespawnTime()
    {
        ApplicationData.CurrentGameData = new GameData { CurrentGameMode = GameMode.ModeType.Tournament, CurrentQuestMode = QuestMode.QuestType.CaptureTheFlag };
        ApplicationData.CurrentGameData.PlayerGameData = new[] { new PlayerData(0, 0, 0, 0), new PlayerData(1, 1, 1, 1) };
        Host.Load("Tournament");
        // Twelve seconds waits through the round's opening before the spawn point is read.
        Host.Run("wait 12");
        hero = PlayerSpawnController.instance.currentPlayerHeroes[0];
        Vector3 spawn = hero.transform.position;
        // Moving south for 0.2 seconds takes the hero off its spawn point, so matching it later
        // shows a real respawn.
        Host.Run("move 0 0 -1", "wait 0.2", "move 0 0 0");
        Assert.NotEqual(spawn, hero.transform.position);
        // A null attacker is reported as Trap in the kill message.
        hero.DealDamage(hero.Health, null, hero.transform.position);
        Assert.Contains("Drake</color> was killed by Trap", Host.Run("wait 4", "show"));
        Assert.False(hero.alive);
        // Still dead 4 seconds after the kill and alive again at full health by 5.5, so the
        // respawn time falls between these.
        Host.Run("wait 1.5");
        Assert.True(hero.alive && hero.Health == hero.MaxHealth);
        Assert.Equal(spawn, hero.transform.position);
    }
}
