// The "Gauntlet" scene builder: one dungeon level of a gauntlet run (GauntletController.SetUpGame builds it on Start).
using UnityEngine;

public static partial class Scenes
{
    static void BuildGauntlet()
    {
        GauntletController gauntlet = Build.Add<GauntletController>(Build.Obj("GauntletController"));
        gauntlet.gauntletMusicPrefab = GauntletMusicPrefab();
        AddDungeon();
        AddCharacterAtlas();
        AddAISpawn();
        AddHeroParts();
        AddItemParts();
    }

    // Instantiated by GauntletController on level 1 and kept across the run's Gauntlet scenes.
    static GameObject GauntletMusicPrefab()
    {
        GameObject go = Build.Prefab("GauntletMusic");
        go.AddComponent<AudioSource>();
        Build.Add<GauntletMusic>(go);
        return go;
    }
}
