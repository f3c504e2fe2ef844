// The player prefab and the parts every game scene that spawns heroes needs.
// (in progress)
using UnityEngine;

public static partial class Scenes
{
    public static void AddHeroParts()
    {
    }
}
