// The ItemAtlas (one prefab per Item class, with its price, tier and bonuses) and the item controllers of game scenes.
// (in progress)
using UnityEngine;

public static partial class Scenes
{
    public static ItemAtlas AddItemAtlas()
    {
        return null;
    }

    public static void AddItemParts()
    {
    }
}
