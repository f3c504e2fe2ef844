// Registers one builder per scene name that the game loads; each builds the scene's objects in code.
using UnityEngine;

public static partial class Scenes
{
    public static void RegisterAll()
    {
        EngineHost.RegisterScene("Splash", BuildSplash);
        EngineHost.RegisterScene("Menu", BuildMenu);
        EngineHost.RegisterScene("Credits", BuildCredits);
        EngineHost.RegisterScene("LocalLobby", BuildLocalLobby);
        EngineHost.RegisterScene("GameLoadOut", BuildGameLoadOut);
        EngineHost.RegisterScene("Gauntlet", BuildGauntlet);
        EngineHost.RegisterScene("Tournament", BuildTournament);
        EngineHost.RegisterScene("Lobby", BuildLobby);
    }

    static void BuildSplash()
    {
        new GameObject("SplashScreen").AddComponent<SplashScreenController>();
    }
}
