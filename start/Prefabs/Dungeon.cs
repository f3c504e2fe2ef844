// The dungeon's prefabs and the scene parts that build it (DungeonEnvironmentBuilder, DungeonAstarController, AstarPath).
// (in progress)
using UnityEngine;

public static partial class Scenes
{
    public static DungeonEnvironmentBuilder AddDungeon()
    {
        return null;
    }
}
