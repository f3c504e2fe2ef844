/*
 * Tests monsters in the menu arena and in Gauntlet levels: arena fights and cleanup, corpse
 * removal, portal spawns, chasing a hero along a path, traps, grid path penalties, bomb lightning
 * and aggro switching. Monsters() lists every AIBase in the scene. StartGauntlet installs optional
 * game data, loads the Gauntlet and polls up to 15 s for the Game state before returning a hero.
 * Most Gauntlet tests then clear spawned AI, so Monsters().Single() finds only the monster the
 * test spawns.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

public class MonsterTests
{
    static AIBase[] Monsters()
    {
        return Object.FindObjectsOfType<AIBase>();
    }

    [Fact]
    public void MenuArenaMonstersFightEachOtherUntilTheMenuIsLeft()
    {
        Host.Load("Menu");
        bool hurt = false;
        for (int i = 0; i < 10; i++)
        {
            Host.Run("wait 2");
            // hurt stays true once set, across ten two-second polls, so any moment of damage in
            // the 20 s counts.
            hurt |= Monsters().Any(m => m.TeamId == -1 && m.Health < m.MaxHealth);
        }
        Assert.True(hurt);
        // Every arena monster is on team -1, and the first one must appear in the "list" output.
        Assert.All(Monsters(), m => Assert.Equal(-1, m.TeamId));
        Assert.Contains(Monsters()[0].name, Host.Run("list"));

        Host.Run("press 0 A", "wait 0.1");
        // Leaving the menu must remove every AIBase, every Monster-tagged object and the
        // __DungeonRoot entry.
        Assert.Empty(Monsters());
        Assert.Empty(GameObject.FindGameObjectsWithTag("Monster"));
        Assert.DoesNotContain("__DungeonRoot", Host.Run("list"));
    }

    [Fact]
    public void MenuCorpsesAreRemovedTenSecondsAfterDeath()
    {
        Host.Load("Menu");
        Host.Run("wait 1");
        AIBase monster = Monsters().First(m => m.alive);
        monster.OnDead();
        Host.Run("wait 9.9");
        // The corpse still exists at 9.9 s and is destroyed by 10.1 s, where Unity's
        // destroyed-object equality makes it equal null.
        Assert.True(monster != null);
        Host.Run("wait 0.2");
        Assert.True(monster == null);
    }

    [Fact]
    public void APortalSpawnsTwoMonstersOnItsTimerThenCloses()
    {
        Host.Load("Menu");
        var seen = new HashSet<AIBase>();
        Portal[] portals = new Portal[0];
        // Polls for up to 16 s, adding every monster seen before a portal appears so those are not
        // counted as portal spawns.
        for (int i = 0; i < 160 && portals.Length == 0; i++)
        {
            seen.UnionWith(Monsters());
            Host.Run("wait 0.1");
            portals = Object.FindObjectsOfType<Portal>();
        }
        Assert.NotEmpty(portals);
        Vector3[] spots = portals.Select(p => p.transform.position).ToArray();
        int spawned = 0;
        for (int i = 0; i < 250; i++)
        {
            Host.Run("wait 0.02");
            // HashSet.Add is true only for monsters not seen before, so each new one is counted
            // once and must stand within 1 unit of a portal. The loop covers 250 × 0.02 = 5 s.
            foreach (AIBase m in Monsters().Where(m => seen.Add(m)))
            {
                Assert.Contains(spots, s => Vector3.Distance(s, m.transform.position) < 1f);
                spawned++;
            }
        }
        // Each portal spawns exactly two monsters, and all portals are gone by the end.
        Assert.Equal(2 * spots.Length, spawned);
        Assert.Empty(Object.FindObjectsOfType<Portal>());
    }

    // The run's game data, or the default run with none.
    static PlayerHero StartGauntlet(GameData run = null)
    {
        ApplicationData.CurrentGameData = run;
        Host.Load("Gauntlet");
        for (int i = 0; i < 150 && GauntletController.instance.gameState != GauntletController.GameState.Game; i++)
            Host.Run("wait 0.1");
        return Object.FindObjectOfType<PlayerHero>();
    }

    [Fact]
    public void AMonsterSeesAHeroInItsZoneChasesItAlongAPathAndHitsIt()
    {
        PlayerHero hero = StartGauntlet();
        Vector3 start = hero.transform.position;
        Door door = Object.FindObjectsOfType<Door>().OrderBy(d => Vector3.Distance(d.transform.position, start)).First();
        door.OpenDoor();
        AISpawnController.instance.RemoveAllSpawnedAI();
        Vector3 way = door.transform.position - start;
        // way is a 24-unit step along the door's main axis; a door at (-5, 40) from the start
        // gives (0, 24, 0). The hero walks to the door, then one step past it.
        way = Mathf.Abs(way.x) > Mathf.Abs(way.y) ? new Vector3(System.Math.Sign(way.x) * 24f, 0f, 0f) : new Vector3(0f, System.Math.Sign(way.y) * 24f, 0f);
        Host.WalkTo(hero.transform, door.transform.position);
        Host.WalkTo(hero.transform, door.transform.position + way);
        Vector3 inside = hero.transform.position;

        // The spawn point is the zone 0 node farthest from where the hero stopped.
        DungeonNode back = DungeonEnvironmentBuilder.instance.dungeonData.dungeonZones[0].nodes
            .OrderBy(n => Vector3.Distance(n.WorldPosition, inside)).Last();
        AISpawnController.instance.SpawnMonster(Monster.MonsterType.Skeleton_Warrior, back.WorldPosition, AISpawnController.DungeonAiTeamId);
        Host.Run("wait 0.1");
        AIBase monster = Monsters().Single();
        float before = Vector3.Distance(monster.transform.position, inside);

        for (int i = 0; i < 150 && hero.Health == hero.MaxHealth; i++)
            Host.Run("wait 0.1");
        Assert.Same(hero.gameObject, monster.curAggroTarget.targetObj);
        // The monster must end up both at least 10 units closer than where it started and within
        // 30 units of the hero.
        Assert.True(Vector3.Distance(monster.transform.position, inside) < System.Math.Min(before - 10f, 30f));
        Assert.True(hero.Health < hero.MaxHealth);
        Assert.Contains("Canvas/CombatText(Clone): ", Host.Run("wait 0.1", "show"));
    }

    [Fact]
    public void ASpearTrapHurtsTheHeroOnItEachTimeItsSpearsRise()
    {
        PlayerHero hero = StartGauntlet();
        Object.Instantiate(DungeonEnvironmentBuilder.instance.spearTrapObj, hero.transform.position, Quaternion.identity);
        // No damage by 2.9 s. By 5.9 s the hero has lost between 1 and 4, and by 11.9 s it has
        // lost more.
        Host.Run("wait 2.9");
        Assert.Equal(hero.MaxHealth, hero.Health);
        Host.Run("wait 3");
        int once = hero.Health;
        Assert.InRange(once, hero.MaxHealth - 4, hero.MaxHealth - 1);
        Host.Run("wait 6");
        Assert.True(hero.Health < once);
    }

    // Seed 1's first level of section 2 has one gargoyle; the hero stands two nodes in front of it.
    [Fact]
    public void AGargoyleShootsIntoTheRoomAndHurtsTheHeroInItsLine()
    {
        PlayerHero hero = StartGauntlet(new GameData { GameSeed = 1, CurrentGameMode = GameMode.ModeType.Gauntlet, DungeonSection = 2 });
        AISpawnController.instance.RemoveAllSpawnedAI();
        // Activating every zone root makes all gargoyles findable, and Single requires exactly
        // one.
        foreach (GameObject zone in DungeonEnvironmentBuilder.instance.zoneDungeonRootObjs)
            zone.SetActive(true);
        GargoyleTrapEntity gargoyle = Object.FindObjectsOfType<GargoyleTrapEntity>().Single();
        // The hero is placed 48 units out along the gargoyle's facing direction.
        hero.transform.position = gargoyle.transform.position + (Vector3)DirectionHelper.DirectionToPoint(gargoyle.facingDirection) * 48f;

        for (int i = 0; i < 40 && hero.Health == hero.MaxHealth; i++)
            Host.Run("wait 0.1");
        Assert.True(hero.Health < hero.MaxHealth);
    }

    // Each path a navigator follows adds 100 to its nodes; a chase that ends in death must take all of it off again.
    [Fact]
    public void AMonsterThatChasedTheHeroAndDiedLeavesNoPathPenaltyOnTheGrid()
    {
        PlayerHero hero = StartGauntlet();
        AISpawnController.instance.RemoveAllSpawnedAI();
        AISpawnController.instance.SpawnMonster(Monster.MonsterType.Skeleton_Warrior, hero.transform.position + new Vector3(30f, 0f, 0f), AISpawnController.DungeonAiTeamId);
        // High health keeps the hero alive through the 10 s chase, so the test ends with the
        // monster's death.
        hero.Health = 10000;
        Host.Run("wait 10");
        Monsters().Single().OnDead();
        Host.Run("wait 0.1");
        // Every grid node must be back to a penalty of 0.
        Assert.All(AstarPath.active.astarData.gridGraph.nodes, n => Assert.Equal(0u, n.Penalty));
    }

    // Seed 1's zone 2 is still shut (its walls are off), so its nodes have open ground all round. The carrier
    // dies, its dropped bomb drifts off, and the bolts start 24 units around the bomb where it went off.
    [Fact]
    public void AKoboldBoomersDroppedBombSendsItsLightningOutFromWhereTheBombWent()
    {
        StartGauntlet(new GameData { GameSeed = 1, CurrentGameMode = GameMode.ModeType.Gauntlet });
        AISpawnController.instance.RemoveAllSpawnedAI();
        // Reseeding after the clear fixes the carrier's random behaviour for this check.
        Random.seed = 2;
        Vector3 spot = DungeonEnvironmentBuilder.instance.dungeonData.dungeonZones[2].nodes[7].WorldPosition;
        AISpawnController.instance.SpawnMonster(Monster.MonsterType.Kobold_Boomer, spot, AISpawnController.DungeonAiTeamId);
        Host.Run("wait 0.1");
        Monsters().Single().OnDead();
        Vector3 bomb = Vector3.zero;
        // Records the bomb's position every 0.05 s while it exists, for up to 6 s, so bomb holds
        // its last position before it went off.
        for (int i = 0; i < 120 && Object.FindObjectOfType<BoomerBombShockAttack>() != null; i++)
        {
            bomb = Object.FindObjectOfType<BoomerBombShockAttack>().transform.position;
            Host.Run("wait 0.05");
        }
        LightningParentAttack[] bolts = Object.FindObjectsOfType<LightningParentAttack>();
        Assert.Equal(4, bolts.Length);
        // Exactly four bolts, each 23 to 25 units from that last bomb position.
        Assert.All(bolts, b => Assert.InRange(Vector3.Distance(b.transform.position, bomb), 23f, 25f));
    }

    // The monster first aggroes on a, then b and c hurt it less; once a dies it turns on the one that hurt it most.
    [Fact]
    public void AMonsterWhoseTargetDiesTurnsOnTheEnemyWithTheHighestAggro()
    {
        PlayerHero hero = StartGauntlet();
        AISpawnController.instance.RemoveAllSpawnedAI();
        AISpawnController.instance.SpawnMonster(Monster.MonsterType.Skeleton_Warrior, hero.transform.position + new Vector3(30f, 0f, 0f), hero.TeamId);
        Host.Run("wait 0.1");
        AIBase monster = Monsters().Single();
        GameCharacter a = Host.Dummy(monster.transform.position + new Vector3(0f, 20f, 0f));
        GameCharacter b = Host.Dummy(monster.transform.position + new Vector3(20f, 0f, 0f));
        GameCharacter c = Host.Dummy(monster.transform.position + new Vector3(0f, -20f, 0f));
        Host.Run("wait 0.1");
        monster.DealDamage(8, a, a.transform.position);
        monster.DealDamage(2, b, b.transform.position);
        // Amounts 8, 2 and 5 go to a, b and c. With a gone, c's 5 beats b's 2.
        monster.DealDamage(5, c, c.transform.position);
        Assert.Same(a.gameObject, monster.curAggroTarget.targetObj);
        a.OnDead();
        Host.Run("wait 1.1");
        Assert.Same(c.gameObject, monster.curAggroTarget.targetObj);
    }
}
