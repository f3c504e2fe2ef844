/*
 * Shows one team's row on the victory screen: its flag and, in the two tournament modes, a row of
 * game-win badges filled up to a score. SetUpMidPanel must run first, because it stores the team
 * and score that AddWinBadgeAnimation later increments to fill one more badge.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameVictoryMidPanel : MonoBehaviour
{
    public Image teamFlagImage;
    public Image[] gameWinBadgeImage;
    public Image[] rookieGameWinBadgeImage;
    public Sprite[] teamFlagSprites;
    public Sprite[] teamGameWinBadgeSprites;

    private int curScore;
    private Team team;

    /// <summary>
    /// Activates the badge row's parent and every badge, but swaps the sprite only on the first
    /// _score badges, so the rest keep the prefab's sprite; in other game modes only the flag is
    /// set.
    /// </summary>
    public void SetUpMidPanel(Team _team, int _score)
    {
        curScore = _score;
        team = _team;

        teamFlagImage.sprite = teamFlagSprites[(int)_team];

        if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Tournament)
        {
            gameWinBadgeImage[0].transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < gameWinBadgeImage.Length; i++)
            {
                gameWinBadgeImage[i].gameObject.SetActive(true);

                if (i < _score)
                {
                    gameWinBadgeImage[i].sprite = teamGameWinBadgeSprites[(int)_team];
                }
            }
        }
        else if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.TournamentRookie)
        {
            rookieGameWinBadgeImage[0].transform.parent.gameObject.SetActive(true);
            for (int i = 0; i < rookieGameWinBadgeImage.Length; i++)
            {
                rookieGameWinBadgeImage[i].gameObject.SetActive(true);

                if (i < _score)
                {
                    rookieGameWinBadgeImage[i].sprite = teamGameWinBadgeSprites[(int)_team];
                }
            }
        }
    }

    public void AddWinBadgeAnimation()
    {
        // Incrementing before indexing fills the newest badge: a stored score of 2 becomes 3 and
        // fills badge index 2, so the badge array must hold at least the new score.
        curScore++;
        if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Tournament)
        {
            gameWinBadgeImage[curScore - 1].sprite = teamGameWinBadgeSprites[(int)team];
        }
        else if(ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.TournamentRookie)
        {
            rookieGameWinBadgeImage[curScore - 1].sprite = teamGameWinBadgeSprites[(int)team];
        }
    }
}
