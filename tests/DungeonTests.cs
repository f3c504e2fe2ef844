/*
 * Exercises the seeded Gauntlet dungeon: each test loads the "Gauntlet" scene for a GameData
 * through LoadGauntlet, then checks the level GauntletController built, the A* grid
 * DungeonAstarController keeps for it, the colliders placed on it, or the doors a hero opens.
 * Beside and ReachedZones walk the node grid in four directions to check that every zone can be
 * reached, and FindPath asks a new Seeker for a path and waits for its callback.
 * WalkToTheNearestDoor leaves the hero beside a shut door with both of its sides known, for the
 * door tests.
 */
using System.Collections.Generic;
using System.Linq;
using Pathfinding;
using UnityEngine;
using Xunit;

public class DungeonTests
{
    static GameData NewRun(int seed)
    {
        return new GameData { GameSeed = seed, CurrentGameMode = GameMode.ModeType.Gauntlet };
    }

    // Loads "Gauntlet" for the run and runs the first frame, in which GauntletController builds the level.
    static DungeonData LoadGauntlet(GameData run)
    {
        ApplicationData.CurrentGameData = run;
        Host.Load("Gauntlet");
        Host.Run("wait 0.02");
        return GauntletController.instance.dungeonData;
    }

    /// <summary>
    /// Joins each node's type, zone id and feature in the array's own enumeration order, so two
    /// levels give the same string only if every cell matches.
    /// </summary>
    static string Layout(DungeonData data)
    {
        return string.Join(",", data.dungeonNodes.Cast<DungeonNode>().Select(n => n.nodeType + ":" + n.zoneId + ":" + n.nodeFeatureType));
    }

    /// <summary>
    /// GetNeighbourNodes gives a 3-by-3 block centred at [1,1]; the four entries taken share its
    /// row or column, so diagonal cells are never returned, and null entries are dropped.
    /// </summary>
    static DungeonNode[] Beside(DungeonNode[,] nodes, DungeonNode n)
    {
        DungeonNode[,] around = DungeonCreator.GetNeighbourNodes(n.indexX, n.indexY, nodes);
        return new[] { around[1, 0], around[1, 2], around[0, 1], around[2, 1] }.Where(m => m != null).ToArray();
    }

    // Zone ids of the floor reached from a node through floors and doors.
    static HashSet<int> ReachedZones(DungeonNode[,] nodes, DungeonNode start)
    {
        var seen = new HashSet<DungeonNode>();
        var open = new Stack<DungeonNode>(new[] { start });
        while (open.Count > 0)
        {
            DungeonNode n = open.Pop();
            // Walls and other node types are popped and dropped; seen.Add returns false on a
            // repeat, so each floor or door node spreads to its neighbours only once and the loop
            // ends.
            if ((n.nodeType == DungeonNode.NodeType.Floor || n.nodeType == DungeonNode.NodeType.Door) && seen.Add(n))
                foreach (DungeonNode m in Beside(nodes, n)) open.Push(m);
        }
        // Doors pass the walk on, but their zone ids are left out of the result.
        return new HashSet<int>(seen.Where(n => n.nodeType == DungeonNode.NodeType.Floor).Select(n => n.zoneId));
    }

    static Path FindPath(Vector3 from, Vector3 to)
    {
        // The path arrives through the StartPath callback during the wait; the method returns
        // whatever the callback stored by then, or null.
        Path found = null;
        new GameObject("PathTest").AddComponent<Seeker>().StartPath(from, to, p => found = p);
        Host.Run("wait 0.04");
        return found;
    }

    [Fact]
    public void SeededGauntletDungeonIsRepeatableConnectedAndDrawsNewMonstersEachLevel()
    {
        GameData run = NewRun(4321);
        DungeonData level1 = LoadGauntlet(run);
        // Two loads of seed 4321 must give identical layouts, so generation depends only on the
        // seed.
        Assert.Equal(Layout(level1), Layout(LoadGauntlet(NewRun(4321))));

        Assert.Equal(2, level1.teamSpawnZoneId.Length);
        Assert.All(level1.teamSpawnZoneId, id => Assert.Equal(DungeonZone.ZoneType.TeamSpawn, level1.dungeonZones[id].zoneType));
        DungeonNode spawn = level1.dungeonZones[level1.teamSpawnZoneId[0]].nodes[0];
        // Starting from the grid's own node at the spawn's indices, the number of distinct floor
        // zone ids reached must equal the number of zones.
        Assert.Equal(level1.dungeonZones.Length, ReachedZones(level1.dungeonNodes, level1.dungeonNodes[spawn.indexX, spawn.indexY]).Count);

        var monsters = new List<Monster.MonsterType> { level1.monster1, level1.monster2 };
        // SectionComplete moves the same run on before each reload; levels 2 and 3 add two monster
        // types each, and all six picks over the three levels must differ.
        for (int level = 2; level <= 3; level++)
        {
            run.SectionComplete();
            DungeonData next = LoadGauntlet(run);
            monsters.Add(next.monster1);
            monsters.Add(next.monster2);
        }
        Assert.Equal(6, monsters.Distinct().Count());
    }

    [Fact]
    public void AstarGridFollowsTheDungeonNodesAndPathsGoAroundWalls()
    {
        DungeonData data = LoadGauntlet(NewRun(99));
        foreach (DungeonNode node in data.dungeonNodes)
        {
            // A node is walkable exactly when it is floor with no feature or only floor spikes;
            // every other node, doors included, must be blocked in the A* grid.
            bool open = node.nodeType == DungeonNode.NodeType.Floor
                && (node.nodeFeatureType == DungeonNode.NodeFeatureType.Null || node.nodeFeatureType == DungeonNode.NodeFeatureType.FloorSpikes);
            Assert.Equal(open, DungeonAstarController.instance.IsPointWalkable(node.WorldPosition));
        }

        // A U-shaped room: a wall stands between cells (1,4) and (5,4); the way round is along row 2.
        string[] rows =
        {
            "---------------------", "---------------------", "---------------------",
            "#######--------------", "#oo#oo#--------------", "#oo#oo#--------------",
            "#ooooo#--------------", "#######--------------", "---------------------",
        };
        // Every character becomes its own space-separated cell, 21 per row over 9 rows; zoneData
        // turns each 'o' into zone 0 and the other data strings take the layout as it is.
        string layout = string.Join(" ", rows.SelectMany(r => r.Select(c => c.ToString())));
        DungeonData room = DungeonCreator.GenerateAsciiDungeonData(new DungeonCreator.AsciiDungeonData
        {
            teamCount = 1, layoutData = layout, zoneData = layout.Replace('o', '0'),
            featureData = layout, featureZoneIdData = layout, spriteData = layout,
        });
        // The graph is rebuilt from this room alone, replacing the one made for seed 99.
        DungeonAstarController.instance.GenerateNewGraph(room);
        Path path = FindPath(room.dungeonNodes[1, 4].WorldPosition, room.dungeonNodes[5, 4].WorldPosition);
        Assert.False(path.error);
        Assert.All(path.path, n => Assert.True(n.Walkable));
        // Nodes are 24 world units apart (the index maths in WalkToTheNearestDoor divides by 24),
        // so a path point more than 12 below wall node (3,3) has left that row and gone round
        // through row 2.
        Assert.Contains(path.vectorPath, p => p.y < room.dungeonNodes[3, 3].WorldPosition.y - 12f);
    }

    // Seed 66 has a corridor whose floor ends above a wall; the pieces of the wall below must leave the floor node free.
    [Fact]
    public void OpenedLevelLeavesRoomForAHeroOnEveryFloorNode()
    {
        DungeonData data = LoadGauntlet(NewRun(66));
        while (Object.FindObjectOfType<Door>() != null) Object.FindObjectOfType<Door>().OpenDoor();
        // The loop above relies on OpenDoor taking each door out of FindObjectOfType's results, or
        // it would not end; this wait lets the opened level settle before the casts.
        Host.Run("wait 0.02");
        // A cast of length 0 in direction zero over layer mask ~0 (all layers) tests a hero-sized
        // circle at the node's centre for overlaps; only solid colliders tagged Block count,
        // triggers are allowed.
        foreach (DungeonNode n in data.dungeonNodes)
            if (n.nodeType == DungeonNode.NodeType.Floor || n.nodeType == DungeonNode.NodeType.Door)
                Assert.DoesNotContain(Physics2D.CircleCastAll(n.WorldPosition, Prefabs.HeroRadius, Vector2.zero, 0f, ~0),
                    h => h.collider.tag == "Block" && !h.collider.isTrigger);
    }

    // The first gauntlet level of seed 7: the hero walks from its start zone to the nearest door, which
    // stays shut; sides are the floor nodes beside the door, the start zone's first.
    static Door WalkToTheNearestDoor(out DungeonData data, out DungeonNode[] sides)
    {
        data = LoadGauntlet(NewRun(7));
        Host.Run("wait 2");
        // Play as GauntletController.StartGameAnimation ends the level's intro.
        GauntletController.instance.gameState = GauntletController.GameState.Game;
        Transform hero = PlayerSpawnController.instance.currentPlayerHeroes[0].transform;
        Door door = Object.FindObjectsOfType<Door>().OrderBy(d => Vector3.Distance(d.transform.position, hero.position)).First();
        // The door's world position is turned back into grid indices: the offset is removed, then
        // x/24 and (y+216)/24 are rounded to the nearest node.
        Vector3 p = door.transform.position - (Vector3)DungeonCreator.DUNGEON_OFFSET_POS;
        DungeonNode doorNode = data.dungeonNodes[Mathf.RoundToInt(p.x / 24f), Mathf.RoundToInt((p.y + 216f) / 24f)];
        // Out parameters cannot be used inside a lambda, so data is copied to a local for the
        // OrderBy below; OrderBy is stable, so only the team-zone side moves to the front.
        DungeonData level = data;
        sides = Beside(data.dungeonNodes, doorNode).Where(n => n.nodeType == DungeonNode.NodeType.Floor)
            .OrderBy(n => level.IsZoneIdTeamZone(n.zoneId) ? 0 : 1).ToArray();
        // The trailing space keeps zone 1 from matching a listed zone 12; the zone behind the door
        // must not be loaded yet and no path may cross the shut door.
        Assert.DoesNotContain("Zone " + sides[1].zoneId + " ", Host.Run("list Zone"));
        Assert.True(FindPath(sides[0].WorldPosition, sides[1].WorldPosition).error);

        Host.WalkTo(hero, sides[0].WorldPosition + new Vector3(0f, 14f, 0f));
        Host.WalkTo(hero, sides[1].WorldPosition + new Vector3(0f, 14f, 0f));
        // Walking into the door from both sides leaves it shut; opening it takes the A press made
        // by the callers.
        Assert.True(door.gameObject.activeSelf);
        return door;
    }

    [Fact]
    public void HeroWalkingToADoorOpensTheZoneBehindIt()
    {
        Door door = WalkToTheNearestDoor(out DungeonData data, out DungeonNode[] sides);
        Host.Run("press 0 A");

        // After A, the far zone is listed and active, the door object is switched off and the
        // pathfinder now finds a way through.
        Assert.Contains("Zone " + sides[1].zoneId + " ", Host.Run("list Zone"));
        Assert.True(data.dungeonZones[sides[1].zoneId].zoneActive);
        Assert.False(door.gameObject.activeSelf);
        Assert.False(FindPath(sides[0].WorldPosition, sides[1].WorldPosition).error);
    }

    // A chest set down by the hero at the door takes its A; once the chest is out of range, A opens the door.
    [Fact]
    public void LeavingAnotherObjectsRangeGivesAButtonBackToTheDoor()
    {
        Door door = WalkToTheNearestDoor(out _, out _);
        Transform hero = PlayerSpawnController.instance.currentPlayerHeroes[0].transform;
        // The chest is placed 12 units right of the hero, so after 0.1 seconds it is the hero's
        // interactiveObj.
        GameObject chest = Object.Instantiate(DungeonEnvironmentBuilder.instance.chestObj, hero.position + new Vector3(12f, 0f, 0f), Quaternion.identity);
        Host.Run("wait 0.1");
        Assert.Same(chest.GetComponent<Chest>(), hero.GetComponent<PlayerController>().interactiveObj);

        // Moving the chest 200 units away takes it out of range, so the next A reaches the door.
        chest.transform.position += new Vector3(200f, 0f, 0f);
        Host.Run("wait 0.1", "press 0 A");
        Assert.False(door.gameObject.activeSelf);
    }

    // Necropolis is the last Type and a Tier 3 dungeon; both random pickers must be able to draw it.
    [Fact]
    public void RandomDungeonPickersCanDrawTheLastTypeNecropolis()
    {
        // Seeding Unity's Random makes the 100 draws of each picker the same on every run.
        UnityEngine.Random.seed = 5;
        var drawn = Enumerable.Range(0, 100).Select(i => Dungeon.GetRandomDungeonSettings().Type).ToList();
        var tier3 = Enumerable.Range(0, 100).Select(i => Dungeon.GetRandomTierDungeonSettings(Dungeon.Tier.Tier3).Type).ToList();
        Assert.Contains(Dungeon.Type.Necropolis, drawn);
        Assert.Contains(Dungeon.Type.Necropolis, tier3);
    }
}
