/*
 * Fills the tournament info texts from a fresh mode object: league uses GameModeTournament and
 * rookie uses GameModeTournamentRookie. Each writes its minimum player count followed by "-4
 * PLAYERS", plus its description. BackHighlight clears both texts.
 */
using UnityEngine.UI;
using UnityEngine;
public class TournamentModeInfo : MonoBehaviour 
{
    public Text playerText;
    public Text descriptionText;

    public void SetLeagueInfo()
    {
        playerText.text = new GameModeTournament().MinPlayersRequired + "-4 PLAYERS";
        descriptionText.text = new GameModeTournament().Description;
    }
    public void SetRookieInfo()
    {
        playerText.text = new GameModeTournamentRookie().MinPlayersRequired + "-4 PLAYERS";
        descriptionText.text = new GameModeTournamentRookie().Description;
    }

    public void BackHighlight()
    {
        playerText.text = string.Empty;
        descriptionText.text = string.Empty;
    }
}
