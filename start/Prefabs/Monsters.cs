// The monster prefabs (GameCharacterAtlas.monsterPrefabs), their attacks, the portal and the traps' attacks.
// (in progress)
using UnityEngine;

public static partial class Prefabs
{
    public static MonsterAtlasItem[] Monsters()
    {
        return new MonsterAtlasItem[0];
    }
}

public static partial class Scenes
{
    // GameCharacterAtlas with the player prefab and the monster prefabs.
    public static GameCharacterAtlas AddCharacterAtlas()
    {
        GameCharacterAtlas atlas = Build.Add<GameCharacterAtlas>(Build.Obj("GameCharacterAtlas"));
        atlas.playerPrefab = Prefabs.Player();
        atlas.monsterPrefabs = Prefabs.Monsters();
        atlas.petPrefabs = new MonsterAtlasItem[0];
        return atlas;
    }

    public static AISpawnController AddAISpawn()
    {
        return null;
    }
}
