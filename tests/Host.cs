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
}
