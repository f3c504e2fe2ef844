// Registers one builder per scene name that the game loads; each builds the scene's objects in code.
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        EngineHost.RegisterScene("Splash", BuildSplash);
        EngineHost.RegisterScene("Menu", BuildMenu);
    }

    static void BuildSplash()
    {
        new GameObject("SplashScreen").AddComponent<SplashScreenController>();
    }

    static void BuildMenu()
    {
    }
}
