using System.Collections.Generic;
using System.Linq;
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
            hurt |= Monsters().Any(m => m.TeamId == -1 && m.Health < m.MaxHealth);
        }
        Assert.True(hurt);
        Assert.All(Monsters(), m => Assert.Equal(-1, m.TeamId));
        Assert.Contains(Monsters()[0].name, Host.Run("list"));

        Host.Run("press 0 A", "wait 0.1");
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
            foreach (AIBase m in Monsters().Where(m => seen.Add(m)))
            {
                Assert.Contains(spots, s => Vector3.Distance(s, m.transform.position) < 1f);
                spawned++;
            }
        }
        Assert.Equal(2 * spots.Length, spawned);
        Assert.Empty(Object.FindObjectsOfType<Portal>());
    }
}
