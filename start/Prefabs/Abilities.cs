// The AbilityAtlas: one prefab per AbilityType value, in enum order, with its attack and effect sub-prefabs.
// (in progress)
using UnityEngine;

public static partial class Scenes
{
    public static AbilityAtlas AddAbilityAtlas()
    {
        return null;
    }
}
