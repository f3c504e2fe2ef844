// The "Tournament" scene builder: one tournament round (TournamentController.SetUpGame builds it on Start), and the round interface parts the game scenes share.
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Inspector data of the tournament scene.
    const float RespawnTime = 5f;                                   // TournamentController: a killed hero's wait
    const float RoundEndDelay = 3f;                                 // round end to the victory panel
    const float VictoryPanelTime = 8f;                              // victory panel to the load-out
    static readonly float[] ScoreXPositions = { -90f, -30f, 30f, 90f }; // ScoreInterface: x of each team's score, in team order
    const int VictoryBadges = 3;                                    // GameVictoryMidPanel: win badges per row (the tournament's win count)
    const float VictoryRowHeight = 1.2f;                            // GameVictoryPanel.midPanelSprite height in world units
    /// <summary>
    /// These are the sizeDelta values given to the victory panel's top and bottom bars in
    /// AddGameVictoryPanel.
    /// </summary>
    static readonly Vector2 VictoryTopSize = new Vector2(400f, 80f);
    static readonly Vector2 VictoryBottomSize = new Vector2(400f, 40f);

    /// <summary>
    /// The victory panel is built and assigned to the controller before the shared game-scene
    /// parts, the pause menu and the fade are added. The pause menu's eject action is bound to
    /// tournament.EjectPlayer.
    /// </summary>
    static void BuildTournament()
    {
        TournamentController tournament = Build.Add<TournamentController>(Build.Obj("TournamentController"));
        tournament.respawnTime = RespawnTime;
        tournament.roundEndDelay = RoundEndDelay;
        tournament.victoryPanelTime = VictoryPanelTime;
        tournament.victoryPanelObj = AddGameVictoryPanel().gameObject;
        AddGameSceneParts();
        AddPause(tournament.EjectPlayer);
        AddFade();
    }

    // ScoreInterface (+Animator): the round's countdown, the quest name and each team's portrait with its wins and score.
    public static ScoreInterface AddScoreInterface()
    {
        GameObject go = Build.Obj("Score", Canvas().transform);
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        ScoreInterface score = Build.Add<ScoreInterface>(go);
        score.countdownRootTrans = Build.Obj("Countdown", go.transform).transform;
        score.countDownText = Build.Text("Time", score.countdownRootTrans);
        score.questHudText = Build.Text("Quest", go.transform);
        score.scoreRootTrans = Build.Obj("Teams", go.transform).transform;
        // The three arrays are parallel and indexed by team number.
        score.teamPortraitTransforms = new Transform[4];
        score.teamWinsText = new Text[4];
        score.teamScoreText = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            // Casting i to Team names each portrait after the enum member with that value. Its
            // wins and score texts are its children, so they move with it.
            Transform portrait = Build.Image(((Team)i).ToString(), score.scoreRootTrans).transform;
            score.teamPortraitTransforms[i] = portrait;
            score.teamWinsText[i] = Build.Text("Wins", portrait);
            score.teamScoreText[i] = Build.Text("Score", portrait);
        }
        score.scoreXPositions = ScoreXPositions;
        return score;
    }

    // GameModePanel: the banner naming the mode before play.
    public static GameModePanel AddGameModePanel()
    {
        // The GameModePanel component sits on the outer object, which stays active. Only the inner
        // Panel holding the name and description is switched off.
        GameModePanel panel = Build.Add<GameModePanel>(Build.Obj("GameModePanel", Canvas().transform));
        panel.panelObj = Build.Obj("Panel", panel.transform);
        panel.panelObj.AddComponent<RectTransform>();
        panel.nameText = Build.Text("Name", panel.panelObj.transform);
        panel.descriptionText = Build.Text("Description", panel.panelObj.transform);
        panel.panelObj.SetActive(false);
        return panel;
    }

    // CountDownAnimation: "3", "2", "1", "Go!".
    public static CountDownAnimation AddCountDownAnimation()
    {
        // The countdown component's object stays active while its Text starts hidden.
        CountDownAnimation countDown = Build.Add<CountDownAnimation>(Build.Obj("CountDownAnimation", Canvas().transform));
        countDown.countDownText = Build.Text("Text", countDown.transform);
        countDown.countDownText.gameObject.SetActive(false);
        return countDown;
    }

    // TournamentAudio with its music, sudden death, crowd and fx sources.
    public static TournamentAudio AddTournamentAudio()
    {
        // Each channel is a separate child with its own AudioSource, so music, sudden death, crowd
        // and fx can play at the same time.
        GameObject go = Build.Obj("TournamentAudio");
        TournamentAudio audio = Build.Add<TournamentAudio>(go);
        audio.musicAudioSource = Build.Obj("Music", go.transform).AddComponent<AudioSource>();
        audio.suddenDeathAudioSource = Build.Obj("SuddenDeath", go.transform).AddComponent<AudioSource>();
        audio.crowdAudioSource = Build.Obj("Crowd", go.transform).AddComponent<AudioSource>();
        audio.fxAudioSource = Build.Obj("Fx", go.transform).AddComponent<AudioSource>();
        return audio;
    }

    // DungeonMasterGame (+AudioSource), one clip per VoiceType.
    public static DungeonMasterGame AddDungeonMasterGame()
    {
        GameObject go = Build.Obj("DungeonMasterGame");
        go.AddComponent<AudioSource>();
        DungeonMasterGame voice = go.AddComponent<DungeonMasterGame>();
        // The clip array gets one slot per VoiceType member, so each enum value's integer can
        // index it. Blank.Fill runs only after the array is sized.
        voice.dugeonMasterGameClips = new AudioClip[System.Enum.GetValues(typeof(DungeonMasterGame.VoiceType)).Length];
        Blank.Fill(voice);
        return voice;
    }

    // GameVictoryPanel (inactive): "TEAM WINS!" over one GameVictoryMidPanel row of win badges per team.
    static GameVictoryPanel AddGameVictoryPanel()
    {
        // The panel stays active while its parts are built and filled, and is deactivated only at
        // the end.
        GameObject go = Build.Obj("Victory", Canvas().transform);
        go.AddComponent<RectTransform>();
        GameVictoryPanel panel = go.AddComponent<GameVictoryPanel>();
        panel.topPanelObj = Build.Image("Top", go.transform).gameObject;
        ((RectTransform)panel.topPanelObj.transform).sizeDelta = VictoryTopSize;
        panel.botPanelObj = Build.Image("Bottom", go.transform).gameObject;
        ((RectTransform)panel.botPanelObj.transform).sizeDelta = VictoryBottomSize;
        panel.roundWinText = Build.Text("RoundWin", go.transform);
        panel.midPanelSprite = Blank.Sprite();
        // Only the size is set on the bounds: 1 wide, VictoryRowHeight (1.2) tall, 0 deep.
        panel.midPanelSprite.bounds = new Bounds { size = new Vector3(1f, VictoryRowHeight, 0f) };
        panel.teamColours = Prefabs.TeamColours();
        // The row prefab is built once here and stored on the panel, not placed in the scene.
        panel.gameVictoryMidPanelPrefab = VictoryRow();
        Blank.Fill(panel);
        go.SetActive(false);
        return panel;
    }

    static GameObject VictoryRow()
    {
        GameObject go = Build.Prefab("VictoryRow");
        go.AddComponent<RectTransform>();
        GameVictoryMidPanel row = go.AddComponent<GameVictoryMidPanel>();
        row.teamFlagImage = Build.Image("Flag", go.transform);
        // Each row has two badge groups, one normal and one rookie, each with VictoryBadges (3)
        // images.
        row.gameWinBadgeImage = Badges("Badges", go.transform);
        row.rookieGameWinBadgeImage = Badges("RookieBadges", go.transform);
        // Four flag and four badge sprites, one per team.
        row.teamFlagSprites = new Sprite[4];
        row.teamGameWinBadgeSprites = new Sprite[4];
        Blank.Fill(row);
        return go;
    }

    static Image[] Badges(string name, Transform parent)
    {
        GameObject group = Build.Obj(name, parent);
        // Each badge and the group itself both start inactive, so showing a badge needs both the
        // badge and its group switched on. With VictoryBadges = 3 this makes Badge0 to Badge2
        // under one hidden parent.
        Image[] badges = new Image[VictoryBadges];
        for (int i = 0; i < VictoryBadges; i++)
        {
            badges[i] = Build.Image("Badge" + i, group.transform);
            badges[i].gameObject.SetActive(false);
        }
        group.SetActive(false);
        return badges;
    }
}
