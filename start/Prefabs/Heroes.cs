// The player prefab and the parts every game scene that spawns heroes needs.
// (in progress)
using UnityEngine;

public static partial class Scenes
{
    public static void AddHeroParts()
    {
    }
}

public static partial class Prefabs
{
    // GameCharacterAtlas.playerPrefab: one prefab, the hero type applied at run time.
    public static GameObject Player()
    {
        return null;
    }
}
