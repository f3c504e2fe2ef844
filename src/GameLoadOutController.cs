using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Runs the load-out scene for every player slot. On the first visit of a run the players join,
/// pick teams and heroes; between rounds they see their experience and use the dugout; after the
/// last round they see the winner and loser screens. Changes are made on tempPlayerData, which is
/// written back to ApplicationData.CurrentGameData when the next round starts.
/// </summary>
public class GameLoadOutController : MonoBehaviour
{
    public static GameLoadOutController instance;

    public delegate void HeroSelectUpdate(int playerId);
    public delegate void PlayerActiveUpdate();

    /// <summary>
    /// Raised with the playerId whose hero choice changed.
    /// </summary>
    public static event HeroSelectUpdate OnHeroSelectUpdate;
    /// <summary>
    /// Raised when players join, leave or ready up.
    /// </summary>
    public static event PlayerActiveUpdate OnPlayerActiveUpdate;

    /// <summary>
    /// One per player slot, indexed by playerId.
    /// </summary>
    public PlayerInterfaceController[] playerInterfaceControllers;

    /// <summary>
    /// Copies of the run's player data. A slot whose player has not joined still has an entry
    /// while the run can be joined.
    /// </summary>
    [HideInInspector]
    public PlayerData[] tempPlayerData;

    /// <summary>
    /// Set once the next round is starting; players can no longer leave Ready.
    /// </summary>
    [HideInInspector]
    public bool dugoutReadyLocked;

    /// <summary>
    /// Time each player has for their pick in a tournament league draft.
    /// </summary>
    public float heroSelectTime = 15f;
    /// <summary>
    /// Time between tournament rounds, from the experience screen to the start of the round.
    /// </summary>
    public float dugoutTime = 60f;

    private bool sceneLeaving;

    void Awake()
    {
        instance = this;

        PlayerData[] playerData = ApplicationData.CurrentGameData.PlayerGameData;
        tempPlayerData = new PlayerData[playerData.Length];
        for (int i = 0; i < playerData.Length; i++)
        {
            tempPlayerData[i] = playerData[i].Clone();
        }
    }

    void Start()
    {
        GameData gameData = ApplicationData.CurrentGameData;
        bool gauntlet = gameData.CurrentGameMode == GameMode.ModeType.Gauntlet;
        int winningTeamId;

        if (gauntlet && gameData.Complete)
        {
            StartGameOver(false, Team.Dragon);
        }
        else if (!gauntlet && gameData.GameRound > 0 && gameData.ScoreData.TournamentComplete(out winningTeamId))
        {
            StartGameOver(true, (Team)winningTeamId);
        }
        else if (gauntlet ? gameData.DungeonSection == 1 : gameData.GameRound == 0)
        {
            if (GameLoadOutMusic.instance != null)
            {
                GameLoadOutMusic.instance.PlayHeroSelectMusic();
            }

            // The league's players come from the lobby and draft their heroes; the other modes
            // let anyone join.
            if (gameData.CurrentGameMode == GameMode.ModeType.Tournament)
            {
                StartCoroutine(HeroDraft());
            }
            else
            {
                for (int i = 0; i < tempPlayerData.Length; i++)
                {
                    playerInterfaceControllers[tempPlayerData[i].playerId].CurrentInterfaceState = PlayerInterfaceController.InterfaceState.Join;
                }
            }
        }
        else
        {
            if (GameLoadOutMusic.instance != null)
            {
                GameLoadOutMusic.instance.PlayMidGameMusic();
            }

            for (int i = 0; i < tempPlayerData.Length; i++)
            {
                PlayerInterfaceController playerInterface = playerInterfaceControllers[tempPlayerData[i].playerId];
                playerInterface.CurrentInterfaceState = PlayerInterfaceController.InterfaceState.Experience;
                if (gauntlet)
                {
                    playerInterface.dugoutCountdownInterfaceObj.GetComponent<DugOutCountdownInterface>().SetInfiniteText();
                }
            }

            if (!gauntlet)
            {
                StartCoroutine(DugoutTimer());
            }
        }
    }

    /// <summary>
    /// Players that have joined, counted over every slot.
    /// </summary>
    public int PlayerActiveCount
    {
        get
        {
            int count = 0;
            for (int i = 0; i < playerInterfaceControllers.Length; i++)
            {
                if (PlayerActive(playerInterfaceControllers[i]))
                {
                    count++;
                }
            }
            return count;
        }
    }

    bool PlayerActive(PlayerInterfaceController playerInterface)
    {
        return playerInterface.CurrentInterfaceState != PlayerInterfaceController.InterfaceState.Null && playerInterface.CurrentInterfaceState != PlayerInterfaceController.InterfaceState.Join;
    }

    public void UpdatePlayerActive()
    {
        if (OnPlayerActiveUpdate != null)
        {
            OnPlayerActiveUpdate();
        }
    }

    /// <summary>
    /// Called whenever a player enters or leaves Ready. The next round starts once every joined
    /// player is ready and the mode's minimum has joined.
    /// </summary>
    public void PlayerReady()
    {
        UpdatePlayerActive();

        if (sceneLeaving)
        {
            return;
        }

        int activeCount = PlayerActiveCount;
        if (activeCount == 0 || activeCount < GameMode.GetGameModeSettings(ApplicationData.CurrentGameData.CurrentGameMode).MinPlayersRequired)
        {
            return;
        }

        for (int i = 0; i < playerInterfaceControllers.Length; i++)
        {
            if (PlayerActive(playerInterfaceControllers[i]) && playerInterfaceControllers[i].CurrentInterfaceState != PlayerInterfaceController.InterfaceState.Ready)
            {
                return;
            }
        }

        StartNextRound();
    }

    /// <summary>
    /// Tells every hero panel and card that this player's hero choice may have changed.
    /// </summary>
    public void PlayerHeroSelect(int playerId)
    {
        if (OnHeroSelectUpdate != null)
        {
            OnHeroSelectUpdate(playerId);
        }
    }

    /// <summary>
    /// A hero is taken once a player holding it has moved past HeroSelect, the rule the hero
    /// panels use too. There are more heroes than players, so one is always free.
    /// </summary>
    public HeroType GetRandomAvailableHero()
    {
        List<HeroType> availableHeroes = new List<HeroType>();
        foreach (HeroType hero in Enum.GetValues(typeof(HeroType)))
        {
            bool taken = false;
            for (int i = 0; i < tempPlayerData.Length; i++)
            {
                if (tempPlayerData[i].Hero == hero && playerInterfaceControllers[tempPlayerData[i].playerId].CurrentInterfaceState > PlayerInterfaceController.InterfaceState.HeroSelect)
                {
                    taken = true;
                    break;
                }
            }

            if (!taken)
            {
                availableHeroes.Add(hero);
            }
        }

        return availableHeroes[UnityEngine.Random.Range(0, availableHeroes.Count)];
    }

    /// <summary>
    /// Any player closing their winner or loser screen takes everyone back to the menu.
    /// </summary>
    public void GameOverReady()
    {
        if (sceneLeaving)
        {
            return;
        }
        sceneLeaving = true;
        FadeController.instance.StartFadeIn("Menu");
    }

    /// <summary>
    /// A tournament shows each player whether their team won; a finished Gauntlet is a win for
    /// all.
    /// </summary>
    void StartGameOver(bool tournament, Team winningTeam)
    {
        if (GameLoadOutMusic.instance != null)
        {
            GameLoadOutMusic.instance.PlayVictoryMusic();
        }

        for (int i = 0; i < tempPlayerData.Length; i++)
        {
            bool winner = !tournament || tempPlayerData[i].Team == winningTeam;
            playerInterfaceControllers[tempPlayerData[i].playerId].CurrentInterfaceState = winner ? PlayerInterfaceController.InterfaceState.Winner : PlayerInterfaceController.InterfaceState.Loser;
        }
    }

    /// <summary>
    /// The league's first visit: every player sees their team totem, coins give the pick order,
    /// then each player in turn has heroSelectTime to pick a hero no one holds, or gets a random
    /// one. The dugout opens when all have picked.
    /// </summary>
    IEnumerator HeroDraft()
    {
        for (int i = 0; i < tempPlayerData.Length; i++)
        {
            playerInterfaceControllers[tempPlayerData[i].playerId].CurrentInterfaceState = PlayerInterfaceController.InterfaceState.Totem;
        }

        List<int> pickOrder = new List<int>();
        for (int i = 0; i < tempPlayerData.Length; i++)
        {
            pickOrder.Insert(UnityEngine.Random.Range(0, pickOrder.Count + 1), tempPlayerData[i].playerId);
        }

        yield return new WaitForSeconds(1f);
        for (int i = 0; i < pickOrder.Count; i++)
        {
            playerInterfaceControllers[pickOrder[i]].SetCoin(i);
            yield return new WaitForSeconds(0.5f);
        }
        yield return new WaitForSeconds(1f);

        for (int i = 0; i < pickOrder.Count; i++)
        {
            PlayerInterfaceController playerInterface = playerInterfaceControllers[pickOrder[i]];
            // A random pick draws on the pressing program only; each turn starts from the shared
            // seed again, so every program draws the same start hero and timed-out pick.
            UnityEngine.Random.seed = ApplicationData.CurrentGameData.GameSeed + i;
            playerInterface.ActivateTimedHeroInterface(GetRandomAvailableHero(), heroSelectTime);

            float timer = heroSelectTime;
            while (timer > 0f && playerInterface.CurrentInterfaceState == PlayerInterfaceController.InterfaceState.HeroSelect)
            {
                timer -= Time.deltaTime;
                yield return null;
            }

            if (playerInterface.CurrentInterfaceState == PlayerInterfaceController.InterfaceState.HeroSelect)
            {
                playerInterface.RandomHeroSelect();
            }

            // The random pick spins for a moment before it selects.
            while (playerInterface.CurrentInterfaceState == PlayerInterfaceController.InterfaceState.HeroSelect)
            {
                yield return null;
            }
        }

        if (GameLoadOutMusic.instance != null)
        {
            GameLoadOutMusic.instance.PlayMidGameMusic();
        }

        for (int i = 0; i < tempPlayerData.Length; i++)
        {
            playerInterfaceControllers[tempPlayerData[i].playerId].CurrentInterfaceState = PlayerInterfaceController.InterfaceState.Dugout;
        }

        StartCoroutine(DugoutTimer());
    }

    /// <summary>
    /// Tournament countdown to the next round. When it runs out, every player who is not ready yet
    /// is made ready and the round starts.
    /// </summary>
    IEnumerator DugoutTimer()
    {
        float timer = dugoutTime;
        while (timer > 0f)
        {
            if (sceneLeaving)
            {
                yield break;
            }

            for (int i = 0; i < tempPlayerData.Length; i++)
            {
                playerInterfaceControllers[tempPlayerData[i].playerId].SetDugOutTimer(timer);
            }

            timer -= Time.deltaTime;
            yield return null;
        }

        dugoutReadyLocked = true;
        for (int i = 0; i < tempPlayerData.Length; i++)
        {
            playerInterfaceControllers[tempPlayerData[i].playerId].CurrentInterfaceState = PlayerInterfaceController.InterfaceState.Ready;
        }

        PlayerReady();
    }

    /// <summary>
    /// Writes the joined players back to the run data and loads the round's scene.
    /// </summary>
    void StartNextRound()
    {
        sceneLeaving = true;
        dugoutReadyLocked = true;

        ApplyPlayerData();

        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
        {
            FadeController.instance.StartFadeIn("Gauntlet");
        }
        else
        {
            FadeController.instance.StartFadeIn("Tournament");
        }
    }

    /// <summary>
    /// Keeps the joined players in slot order and numbers them: playerDataIndex by position,
    /// TeamIndexId by the order in which each team first appears, and teamId, the combat team, by
    /// Team value. Gauntlet heroes fight side by side on teamId 0. A Gauntlet run also keeps its
    /// starting players for a retry.
    /// </summary>
    void ApplyPlayerData()
    {
        GameData gameData = ApplicationData.CurrentGameData;
        bool gauntlet = gameData.CurrentGameMode == GameMode.ModeType.Gauntlet;

        List<PlayerData> players = new List<PlayerData>();
        List<Team> teams = new List<Team>();
        for (int i = 0; i < tempPlayerData.Length; i++)
        {
            PlayerData playerData = tempPlayerData[i];
            if (!PlayerActive(playerInterfaceControllers[playerData.playerId]))
            {
                continue;
            }

            if (!teams.Contains(playerData.Team))
            {
                teams.Add(playerData.Team);
            }

            playerData.playerDataIndex = players.Count;
            playerData.TeamIndexId = teams.IndexOf(playerData.Team);
            playerData.teamId = gauntlet ? 0 : (int)playerData.Team;
            players.Add(playerData);
        }

        gameData.PlayerGameData = players.ToArray();

        if (gauntlet && gameData.DungeonSection == 1 && gameData.DungeonLevel == 1)
        {
            gameData.StartingPlayerData = new PlayerData[players.Count];
            for (int i = 0; i < players.Count; i++)
            {
                gameData.StartingPlayerData[i] = players[i].Clone();
            }
        }
    }
}
