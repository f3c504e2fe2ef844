// The monster prefabs (GameCharacterAtlas.monsterPrefabs), their attacks, the portal and the traps' attacks.
// (in progress)
using UnityEngine;

public static class Prefabs
{
    public static MonsterAtlasItem[] Monsters()
    {
        return new MonsterAtlasItem[0];
    }
}

public static partial class Scenes
{
    public static AISpawnController AddAISpawn()
    {
        return null;
    }
}
