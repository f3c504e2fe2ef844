// The "LocalLobby" scene builder: four join slots, the match choice (tourney or battle), the countdown to "GameLoadOut".
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the local lobby scene. Fade, pause and interface audio come first. The controller
    /// gets its own AudioSource with playOnAwake off, and every text, button, sprite and slot array
    /// below is handed to LocalLobbyController through its fields.
    /// </summary>
    static void BuildLocalLobby()
    {
        AddFade();
        AddPause();
        AddInterfaceAudio();

        GameObject go = Build.Obj("LocalLobby");
        go.AddComponent<AudioSource>().playOnAwake = false;
        LocalLobbyController lobby = Build.Add<LocalLobbyController>(go);

        GameObject gui = Build.Obj("LobbyGui", Canvas().transform);
        gui.AddComponent<RectTransform>();
        lobby.lobbyGui = gui;
        Transform ui = gui.transform;

        lobby.matchTitle = Build.Text("MatchTitle", ui);
        lobby.matchInfo = Build.Text("MatchInfo", ui);
        lobby.matchConditions = Build.Text("MatchConditions", ui);
        lobby.matchLoading = Build.Text("MatchLoading", ui);
        lobby.matchLoading.gameObject.SetActive(false);

        // The buttons form a small grid. Tourney (x -2) and Battle (x 2) share row 2, Start sits
        // below them at row 1 and Back at row 0. South from either match button leads to Start,
        // but north from Start always returns to Tourney.
        CursorInterfaceItem tourney = LobbyButton(Build.Text("Tourney", ui, "TOURNEY"), -2, 2, lobby.SetMatchTourney);
        CursorInterfaceItem battle = LobbyButton(Build.Text("Battle", ui, "BATTLE ROYALE"), 2, 2, lobby.SetMatchBattle);
        CursorInterfaceItem start = LobbyButton(Build.Text("Start", ui, "START"), 0, 1, lobby.AttemptQue);
        lobby.BackButtonText = Build.Text("Back", ui, "Back");
        // The lambda fixes PressBack's argument at 0 for this button.
        CursorInterfaceItem back = LobbyButton(lobby.BackButtonText, 0, 0, () => lobby.PressBack(0));
        tourney.neighbourEast = battle;
        battle.neighbourWest = tourney;
        tourney.neighbourSouth = battle.neighbourSouth = start;
        start.neighbourNorth = tourney;
        start.neighbourSouth = back;
        back.neighbourNorth = start;

        // There is one "Locked" overlay per match button, in button order (tourney first, battle
        // second). Each is parented to its button, so it sits at the button's position.
        lobby.matchOverlays = new[] { Build.Image("Locked", tourney.transform).gameObject, Build.Image("Locked", battle.transform).gameObject };

        // The hand cursor starts on Tourney both the first time and whenever it is enabled again.
        Image hand = Build.Image("HandCursor", ui);
        lobby.handCursor = Build.Add<InterfaceCursor>(hand.gameObject);
        lobby.handCursor.img = hand;
        lobby.handCursor.onEnableInterfaceItem = tourney;
        lobby.handCursor.firstInterfaceItem = tourney;

        // There are five panel sprites but only four icons. The fifth name, "Empty", gets a panel
        // only, and the t < 4 guard keeps teamIcons at length 4. Each sprite is a new object
        // carrying just its name.
        string[] teams = { "Dragon", "Griffon", "Unicorn", "Viper", "Empty" };
        lobby.teamPanels = new Sprite[5];
        lobby.teamIcons = new Sprite[4];
        for (int t = 0; t < 5; t++)
        {
            lobby.teamPanels[t] = new Sprite { name = teams[t] + "Panel" };
            if (t < 4) lobby.teamIcons[t] = new Sprite { name = teams[t] + "Icon" };
        }

        lobby.joinButtons = new GameObject[4];
        lobby.playerPanels = new Image[4];
        lobby.playerTags = new Text[4];
        lobby.playerRanks = new Text[4];
        lobby.playerRankIcons = new Image[4];
        lobby.playerTeamIcons = new Image[4];
        lobby.teamTexts = new Text[4];
        lobby.lbIcons = new Image[4];
        lobby.rbIcons = new Image[4];
        // Four slots sit at y = -2 and x = 3i - 4.5, giving -4.5, -1.5, 1.5 and 4.5, which centres
        // them on 0. Each starts with the Empty panel (teamPanels[4]), a join prompt and the tag
        // "Join".
        for (int i = 0; i < 4; i++)
        {
            Image panel = Build.Image("Slot" + (i + 1), ui);
            panel.sprite = lobby.teamPanels[4];
            panel.transform.localPosition = new Vector3(3 * i - 4.5f, -2, 0);
            Transform slot = panel.transform;
            lobby.playerPanels[i] = panel;
            lobby.joinButtons[i] = Build.Image("JoinButton", slot).gameObject;
            Build.Text("Prompt", lobby.joinButtons[i].transform, "Press X to join");
            lobby.playerTags[i] = Build.Text("Tag", slot, "Join");
            lobby.playerRankIcons[i] = Build.Image("RankIcon", slot);
            lobby.playerRanks[i] = Build.Text("Rank", slot);
            lobby.playerTeamIcons[i] = Build.Image("TeamIcon", slot);
            lobby.teamTexts[i] = Build.Text("Team", slot);
            lobby.lbIcons[i] = Build.Image("LB", slot);
            lobby.rbIcons[i] = Build.Image("RB", slot);
            // The rank, team, LB and RB parts start hidden, so an unjoined slot shows only its
            // panel, join button and tag.
            foreach (Component hidden in new Component[] { lobby.playerRankIcons[i], lobby.playerRanks[i], lobby.playerTeamIcons[i], lobby.teamTexts[i], lobby.lbIcons[i], lobby.rbIcons[i] })
                hidden.gameObject.SetActive(false);
        }
    }

    // A lobby button: its label Text as a cursor item at (x, y) whose A calls a.
    static CursorInterfaceItem LobbyButton(Text label, float x, float y, UnityAction a)
    {
        label.transform.localPosition = new Vector3(x, y, 0);
        CursorInterfaceItem item = Build.Add<CursorInterfaceItem>(label.gameObject);
        // Only OnAButtonSelect carries an action. Every other event gets its own empty UnityEvent
        // rather than being left null.
        item.OnHighlight = new UnityEvent();
        item.OnDefault = new UnityEvent();
        item.OnAButtonSelect = Build.Event(a);
        item.OnXButtonSelect = new UnityEvent();
        item.OnYButtonSelect = new UnityEvent();
        item.OnBButtonSelect = new UnityEvent();
        return item;
    }
}
