/*
 * Builds the round-win screen: a headline in the winner's colour, one mid panel per current team
 * stacked under the top panel, and the bottom panel placed after them. The winner's badges start
 * one short, and AddScore fills the new one after two seconds with a camera shake and sound.
 * Calling SetUpPanel again first destroys the previous mid panels.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class GameVictoryPanel : MonoBehaviour
{
    public static GameVictoryPanel instance;

    public GameObject topPanelObj, botPanelObj;
    public Text roundWinText;
    public GameObject gameVictoryMidPanelPrefab;
    public Sprite midPanelSprite;
    public AudioClip fxAward;

    private Team winningTeam;
    /// <summary>
    /// Four slots, so the team list must hold no more than four teams.
    /// </summary>
    private GameObject[] midPanelObjs = new GameObject[4];
    private int winningTeamIndex = -1;
    public Color[] teamColours;

    private void Awake()
    {
        instance = this;
    }

    public void SetUpPanel(GameData gameData, Team _winningTeam)
    {
        for(int i = 0; i < midPanelObjs.Length; i++)
        {
            if(midPanelObjs[i] != null)
            {
                Destroy(midPanelObjs[i]);
            }
        }
        Team[] teams = gameData.CurrentTeams();
        for (int i = 0; i < teams.Length; i++)
        {
            if(teams[i] == _winningTeam)
            {
                winningTeamIndex = i;
                break;
            }
        }

        winningTeam = _winningTeam;

        roundWinText.text = winningTeam.ToString().ToUpper() + " WINS!";
        roundWinText.color = teamColours[(int)winningTeam];
        Vector3 topPos = topPanelObj.transform.position;
        // Moves from the top panel's centre down to its lower edge, the line the mid panels stack
        // from.
        topPos.y -= topPanelObj.GetComponent<RectTransform>().rect.height * 0.5f;
        float panelHeight = midPanelSprite.bounds.size.y * 100f;

        for (int i = 0; i < teams.Length; i++)
        {
            Vector3 pos = topPos;

            // Centres row i half a panel below its own top edge: with a height of 100, row 0 sits
            // 50 below topPos and row 1 sits 150 below.
            pos.y -= (i + 1) * panelHeight - (panelHeight * 0.5f);
            pos.y = pos.y + 1;
            GameObject instance = Instantiate(gameVictoryMidPanelPrefab, pos, Quaternion.identity);
            instance.transform.parent = transform;
            instance.transform.localPosition = pos;
            midPanelObjs[i] = instance;
            // The winner's count already includes this win, so it is shown one lower and
            // AddWinBadgeAnimation adds that badge on screen.
            int viewScore = teams[i] == winningTeam ? gameData.ScoreData.TeamWinCount[(int)teams[i]] - 1 : gameData.ScoreData.TeamWinCount[(int)teams[i]];
            instance.GetComponent<GameVictoryMidPanel>().SetUpMidPanel(teams[i], viewScore);
        }

        Vector3 botPos = topPos;

        botPos.y -= (teams.Length) * panelHeight + botPanelObj.GetComponent<RectTransform>().rect.height * 0.5f;
        botPos.y = botPos.y + 1;
        botPanelObj.transform.localPosition = botPos;

        StartCoroutine(AddScore());
    }

    IEnumerator AddScore()
    {
        yield return new WaitForSeconds(2f);
        midPanelObjs[winningTeamIndex].GetComponent<GameVictoryMidPanel>().AddWinBadgeAnimation();
        CameraShake.instance.ShakeCamera(0.5f);

        if (fxAward != null)
        {
            AudioSourceManager.instance.PlayAudio(fxAward, AudioSourceManager.MixerType.FX);
        }
    }
}
