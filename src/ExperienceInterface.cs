using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shared experience screen, the parent of the players' experience panels. When it is shown it
/// runs the panel of every player in the Experience state: the round's tokens appear one at a
/// time, the bars fill, and then each player continues to the dugout on their own.
/// </summary>
public class ExperienceInterface : MonoBehaviour
{
    /// <summary>
    /// One panel per player slot, each with its playerId set.
    /// </summary>
    public ExperiencePlayerInterface[] playerInterfaces;

    public float tokenDelay = 0.5f;
    /// <summary>
    /// Experience points added to a bar per second.
    /// </summary>
    public float xpSpeed = 50f;

    void OnEnable()
    {
        StartCoroutine(ExperienceProcess());
    }

    IEnumerator ExperienceProcess()
    {
        // The player interfaces switch their panels on in the same frame as this one, so the run
        // waits a frame for all of them to be active.
        yield return null;

        GameData gameData = ApplicationData.CurrentGameData;
        // Tokens are stored under a 1-based round. In the Gauntlet that is the section just
        // finished, one below the current one.
        int round = gameData.GameRound;
        if (gameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
        {
            round = gameData.DungeonSection - 1;
        }

        List<ExperiencePlayerInterface> activeInterfaces = new List<ExperiencePlayerInterface>();
        for (int i = 0; i < playerInterfaces.Length; i++)
        {
            PlayerInterfaceController playerInterface = GameLoadOutController.instance.playerInterfaceControllers[playerInterfaces[i].playerId];
            if (playerInterface.CurrentInterfaceState == PlayerInterfaceController.InterfaceState.Experience)
            {
                PlayerData playerData = playerInterface.ThisPlayerData;
                playerInterfaces[i].Initiate(playerData.GetExperienceTokens(round - 1), round, playerData);
                activeInterfaces.Add(playerInterfaces[i]);
            }
        }

        // Token index i is shown on every panel at once, until no panel has a token left.
        bool tokenShown = true;
        for (int i = 0; tokenShown; i++)
        {
            tokenShown = false;
            for (int j = 0; j < activeInterfaces.Count; j++)
            {
                if (activeInterfaces[j].AddToken(i))
                {
                    tokenShown = true;
                }
            }

            if (tokenShown)
            {
                ExperienceAudio.instance.PlayToken();
                yield return new WaitForSeconds(tokenDelay);
            }
        }

        int largestGain = 0;
        ExperienceAudio.instance.StartExpGain();
        for (int i = 0; i < activeInterfaces.Count; i++)
        {
            largestGain = Mathf.Max(largestGain, activeInterfaces[i].StartXpAnimation(xpSpeed));
        }

        // The bars fill in fixed steps, so the prompt waits one token delay more.
        yield return new WaitForSeconds(largestGain / xpSpeed + tokenDelay);
        ExperienceAudio.instance.StopExpGain();

        for (int i = 0; i < activeInterfaces.Count; i++)
        {
            activeInterfaces[i].CanContinue();
        }
    }

    /// <summary>
    /// Moves the player on to the dugout. The screen hides once nobody is left on it.
    /// </summary>
    public void CloseExperienceInterface(int playerId)
    {
        PlayerInterfaceController[] playerInterfaceControllers = GameLoadOutController.instance.playerInterfaceControllers;
        playerInterfaceControllers[playerId].CurrentInterfaceState = PlayerInterfaceController.InterfaceState.Dugout;

        for (int i = 0; i < playerInterfaceControllers.Length; i++)
        {
            if (playerInterfaceControllers[i].CurrentInterfaceState == PlayerInterfaceController.InterfaceState.Experience)
            {
                return;
            }
        }
        gameObject.SetActive(false);
    }
}
