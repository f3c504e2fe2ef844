// Parts that several scenes share: the fade, the pause menu, the interface audio, the camera.
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    // FadeController on a RawImage; fadeInTime must be above 0 or a fade never loads its scene.
    public static FadeController AddFade()
    {
        GameObject go = Build.Obj("Fade", Canvas().transform);
        go.AddComponent<RectTransform>();
        go.AddComponent<RawImage>();
        FadeController fade = Build.Add<FadeController>(go);
        fade.fadeOutTime = 0.5f;
        fade.fadeInTime = 0.5f;
        return fade;
    }

    // PauseController with its three items: [0] resume, [1] eject (skipped when eject is null), [2] quit to the menu.
    public static PauseController AddPause(UnityAction eject = null)
    {
        AddAudioSourceManager();
        GameObject go = Build.Obj("Pause");
        go.AddComponent<TimeScaleIndependentUpdate>();
        PauseController pause = Build.Add<PauseController>(go);
        pause.pauseInterfaceObj = Build.Obj("PauseMenu", Canvas().transform);
        pause.cursorObj = Build.Image("PauseCursor", pause.pauseInterfaceObj.transform).gameObject;
        string[] items = { "Resume", "Eject", "Quit" };
        pause.cursorItems = new GameObject[items.Length];
        for (int i = 0; i < items.Length; i++)
        {
            pause.cursorItems[i] = Build.Text(items[i], pause.pauseInterfaceObj.transform, items[i]).gameObject;
            pause.cursorItems[i].transform.localPosition = new Vector3(0, -i, 0);
        }
        pause.ejectPlayerActive = eject != null;
        pause.cursorItems[1].SetActive(pause.ejectPlayerActive);
        pause.interfaceEvents = new UnityEvent[]
        {
            Build.Event(pause.ResumeGame),
            eject != null ? Build.Event(eject) : new UnityEvent(),
            Build.Event(pause.ExitGame)
        };
        pause.pauseInterfaceObj.SetActive(false);
        return pause;
    }

    // The scene's AudioSourceManager with the main and pause snapshots that pausing switches between.
    public static AudioSourceManager AddAudioSourceManager()
    {
        AudioSourceManager sound = Build.Add<AudioSourceManager>(Build.Obj("AudioSourceManager"));
        sound.mainSnap = new AudioMixerSnapshot { name = "Main" };
        sound.pauseSnap = new AudioMixerSnapshot { name = "Pause" };
        return sound;
    }

    // What every game scene (Gauntlet, Tournament) stands on: dungeon, characters, items, score and intro panels, audio.
    public static void AddGameSceneParts()
    {
        AddDungeon();
        AddCharacterAtlas();
        AddAISpawn();
        AddHeroParts();
        AddItemParts();
        AddScoreInterface();
        AddGameModePanel();
        AddCountDownAnimation();
        AddTournamentAudio();
        AddDungeonMasterGame();
    }

    public static InterfaceAudio AddInterfaceAudio()
    {
        return Build.Add<InterfaceAudio>(Build.Obj("InterfaceAudio"));
    }

    // The scene's UI canvas (one per scene), made on first use.
    public static GameObject Canvas()
    {
        if (canvas == null)
        {
            canvas = Build.Obj("Canvas");
            canvas.AddComponent<RectTransform>();
            canvas.AddComponent<Canvas>();
        }
        return canvas;
    }
    static GameObject canvas;

    // A camera tagged MainCamera.
    public static Camera AddCamera()
    {
        GameObject go = Build.Obj("Main Camera");
        go.tag = "MainCamera";
        return go.AddComponent<Camera>();
    }
}
