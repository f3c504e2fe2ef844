// The "Menu" scene builder (main menu panels, cursors, mode info) and the blank "Credits" scene.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the main menu scene as eight panels under the canvas. Only MainMenu (index 0) starts
    /// active, and MenuInterfaceController holds them in interfaceObjects by index. Each panel is a
    /// Column of Items with its own cursor.
    /// </summary>
    static void BuildMenu()
    {
        MenuController menu = Build.Add<MenuController>(Build.Obj("MenuController"));
        AddFade();
        InterfaceAudio sound = AddInterfaceAudio();

        AddMenuArena();

        GameObject go = Build.Obj("MenuInterface");
        MenuInterfaceController ui = Build.Add<MenuInterfaceController>(go);
        MenuAudioController audio = Build.Add<MenuAudioController>(go);
        ui.interfaceState = MenuInterfaceController.InterfaceState.MainMenu;
        ui.backgroundObject = Build.Image("Background", Canvas().transform).gameObject;

        // The order fixes the indexes used below: 0 is the main menu, 1 the mode list, 2
        // tournament, 3 gauntlet, and 4 to 7 are the placeholder panels filled by the final loop.
        string[] panels = { "MainMenu", "GameMode", "Tournament", "Gauntlet", "Survival", "DungeonBall", "Tutorial", "Freeplay" };
        ui.interfaceObjects = new GameObject[panels.Length];
        for (int i = 0; i < panels.Length; i++)
        {
            ui.interfaceObjects[i] = Build.Obj(panels[i], Canvas().transform);
            ui.interfaceObjects[i].AddComponent<RectTransform>();
            ui.interfaceObjects[i].SetActive(i == 0);
        }

        // Main menu entries pass no highlight info and no b, so their B event is empty. Their
        // sounds come from MenuAudioController, not InterfaceAudio.
        Transform main = ui.interfaceObjects[0].transform;
        UnityAction move = audio.PlayMove, select = audio.PlaySelect;
        Column(main,
            Item(main, "Play", "PLAY", 0, null, ui.LoadGameMode, null, move, select),
            Item(main, "Credits", "CREDITS", 1, null, menu.LoadCredits, null, move, select),
            Item(main, "Quit", "QUIT", 2, null, menu.QuitGame, null, move, select));

        // back returns to the main menu without a sound of its own and is used as the A action of
        // Back entries, whose select sound is PlayBackAudio. b plays the back sound and then
        // returns, and it is the B action of every entry from here on.
        UnityAction back = ui.LoadMainMenu;
        UnityAction b = () => { sound.PlayBackAudio(); ui.LoadMainMenu(); };
        // move and select are reassigned here, so every panel after the main menu plays
        // InterfaceAudio sounds instead of MenuAudioController's.
        move = sound.PlayMoveAudio;
        select = sound.PlaySelectAudio;
        Transform modes = ui.interfaceObjects[1].transform;
        GameModeInterface modeInfo = Build.Add<GameModeInterface>(Build.Obj("GameModeInfo", modes));
        modeInfo.gameModeImage = Build.Image("Image", modeInfo.transform);
        modeInfo.gameModePlayerText = Build.Text("Players", modeInfo.transform);
        modeInfo.gameModeDescription = Build.Text("Description", modeInfo.transform);
        modeInfo.comingSoonObj = Build.Image("ComingSoon", modeInfo.transform).gameObject;
        // Highlighting each mode calls a GameModeInterface method, either an Online or Local
        // setter or BackHighlight. Online's A starts a fade to the "Lobby" scene instead of
        // calling a MenuInterfaceController method.
        Column(modes,
            Item(modes, "Tournament", "TOURNAMENT", 0, modeInfo.SetOnlineInterface, ui.LoadTournament, b, move, select),
            Item(modes, "Gauntlet", "GAUNTLET", 1, modeInfo.SetLocalInterface, ui.LoadGauntlet, b, move, select),
            Item(modes, "Survival", "SURVIVAL", 2, modeInfo.BackHighlight, ui.LoadSurvival, b, move, select),
            Item(modes, "DungeonBall", "DUNGEON BALL", 3, modeInfo.BackHighlight, ui.LoadDungeonBall, b, move, select),
            Item(modes, "Tutorial", "TUTORIAL", 4, modeInfo.BackHighlight, ui.LoadTutorial, b, move, select),
            Item(modes, "Freeplay", "FREEPLAY", 5, modeInfo.BackHighlight, ui.LoadFreeplay, b, move, select),
            Item(modes, "Online", "ONLINE", 6, modeInfo.SetOnlineInterface, () => FadeController.instance.StartFadeIn("Lobby"), b, move, select),
            Item(modes, "Back", "BACK", 7, modeInfo.BackHighlight, back, b, move, sound.PlayBackAudio));

        Transform tournament = ui.interfaceObjects[2].transform;
        TournamentModeInfo tournamentInfo = Build.Add<TournamentModeInfo>(Build.Obj("TournamentInfo", tournament));
        tournamentInfo.playerText = Build.Text("Players", tournamentInfo.transform);
        tournamentInfo.descriptionText = Build.Text("Description", tournamentInfo.transform);
        Column(tournament,
            Item(tournament, "League", "LEAGUE", 0, tournamentInfo.SetLeagueInfo, menu.LoadTournamentLeague, b, move, select),
            Item(tournament, "Rookie", "ROOKIE", 1, tournamentInfo.SetRookieInfo, menu.LoadTournamentRookie, b, move, select),
            Item(tournament, "Back", "BACK", 2, tournamentInfo.BackHighlight, back, b, move, sound.PlayBackAudio));

        Transform gauntlet = ui.interfaceObjects[3].transform;
        GauntletModeInfo gauntletInfo = Build.Add<GauntletModeInfo>(Build.Obj("GauntletInfo", gauntlet));
        gauntletInfo.playerText = Build.Text("Players", gauntletInfo.transform);
        gauntletInfo.descriptionText = Build.Text("Description", gauntletInfo.transform);
        // Both gauntlet entries call menu.LoadGauntlet and differ only in the info they show on
        // highlight. The panel has no Back item, so only B returns to the main menu.
        Column(gauntlet,
            Item(gauntlet, "League", "LEAGUE", 0, gauntletInfo.SetLeagueInfo, menu.LoadGauntlet, b, move, select),
            Item(gauntlet, "Casual", "CASUAL", 1, gauntletInfo.SetCasualInfo, menu.LoadGauntlet, b, move, select));

        // Panels 4 to 7 (Survival, DungeonBall, Tutorial, Freeplay) each get a "COMING SOON" text
        // and a single Back item at row 1 (y -1).
        for (int i = 4; i < panels.Length; i++)
        {
            Transform soon = ui.interfaceObjects[i].transform;
            Build.Text("Message", soon, "COMING SOON");
            Column(soon, Item(soon, "Back", "BACK", 1, null, back, b, move, sound.PlayBackAudio));
        }
    }

    /// <summary>
    /// The Credits scene is registered but builds no objects.
    /// </summary>
    static void BuildCredits()
    {
    }

    // A menu entry: its label Text with CursorText; highlight -> CursorText, info and move sound; A -> select sound and a; B -> b.
    static CursorInterfaceItem Item(Transform panel, string name, string label, int row, UnityAction highlight, UnityAction a, UnityAction b, UnityAction move, UnityAction select)
    {
        Text text = Build.Text(name, panel, label);
        // Rows stack downward one unit apart, so row 3 sits at local y = -3.
        text.transform.localPosition = new Vector3(0, -row, 0);
        CursorText cursorText = Build.Add<CursorText>(text.gameObject);
        CursorInterfaceItem item = Build.Add<CursorInterfaceItem>(text.gameObject);
        // Listeners on OnHighlight are added in order: the CursorText highlight, then the optional
        // info callback, then the move sound.
        item.OnHighlight = Build.Event(cursorText.HightlightText);
        if (highlight != null) item.OnHighlight.AddListener(highlight);
        item.OnHighlight.AddListener(move);
        item.OnDefault = Build.Event(cursorText.DefaultText);
        // The select sound is added before a, so it is invoked before the action.
        item.OnAButtonSelect = Build.Event(select);
        item.OnAButtonSelect.AddListener(a);
        item.OnXButtonSelect = new UnityEvent();
        item.OnYButtonSelect = new UnityEvent();
        // A null b gives an empty event rather than null.
        item.OnBButtonSelect = b != null ? Build.Event(b) : new UnityEvent();
        return item;
    }

    // Links the items top to bottom and adds the panel's cursor (players 0-3), starting on the first item.
    static void Column(Transform panel, params CursorInterfaceItem[] items)
    {
        // Only north and south links are set. The first item has no north and the last has no
        // south, so the list does not wrap. With items A, B, C, B links north to A and south to C.
        for (int i = 0; i < items.Length; i++)
        {
            if (i > 0) items[i].neighbourNorth = items[i - 1];
            if (i < items.Length - 1) items[i].neighbourSouth = items[i + 1];
        }
        Image image = Build.Image("Cursor", panel);
        InterfaceCursor cursor = Build.Add<InterfaceCursor>(image.gameObject);
        cursor.img = image;
        // The cursor starts on the first item, both at first and on every enable. Column needs at
        // least one item, since items[0] throws on an empty array.
        cursor.onEnableInterfaceItem = items[0];
        cursor.firstInterfaceItem = items[0];
    }
}
