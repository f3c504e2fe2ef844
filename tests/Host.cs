// Starts each test from a fresh engine host with the start program's scenes.
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public static class Host
{
    public static void Load(string scene)
    {
        EngineHost.Reset();
        Rewired.ReInput.Reset();
        Scenes.RegisterAll();
        EngineHost.LoadSceneNow(scene);
    }

    public static string Run(params string[] commands)
    {
        var output = new System.Text.StringBuilder();
        foreach (string command in commands) output.Append(Program.Execute(command));
        return output.ToString();
    }

    // A monster-tagged GameCharacter (team 100 as the Gauntlet's monsters, 500 health, no armour) with a trigger box, at position.
    public static GameCharacter Dummy(Vector3 position)
    {
        GameObject prefab = Build.Prefab("Dummy");
        prefab.tag = "Monster";
        prefab.layer = 23;
        prefab.AddComponent<Rigidbody2D>();
        BoxCollider2D box = prefab.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = new Vector2(10, 10);
        GameCharacter c = Build.Add<GameCharacter>(prefab);
        c.Health = 500;
        c.TeamId = 100;
        Prefabs.CharacterTransforms(c, true);
        Build.Add<Monster>(prefab).title = "Dummy";
        return Object.Instantiate(prefab, position, Quaternion.identity).GetComponent<GameCharacter>();
    }

    // Walks a hero toward target (its centre) until it gets there or stops moving.
    public static void WalkTo(Transform hero, Vector3 target)
    {
        for (int i = 0; i < 60 && Vector3.Distance(hero.position, target) > 2f; i++)
        {
            Vector3 d = (target - hero.position).normalized;
            Run(string.Format(System.Globalization.CultureInfo.InvariantCulture, "move 0 {0} {1}", d.x, d.y), "wait 0.1");
        }
        Run("move 0 0 0");
    }
}
