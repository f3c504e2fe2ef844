/*
 * Fills the gauntlet info texts from a fresh GameModeGauntlet: its minimum player count followed
 * by "-4 PLAYERS", plus its description. Both public setters write the same values.
 */
using UnityEngine.UI;
using UnityEngine;
public class GauntletModeInfo : MonoBehaviour 
{
    public Text playerText;
    public Text descriptionText;

    public void SetLeagueInfo()
    {
        playerText.text = new GameModeGauntlet().MinPlayersRequired + "-4 PLAYERS";
        descriptionText.text = new GameModeGauntlet().Description;
    }
    public void SetCasualInfo()
    {
        playerText.text = new GameModeGauntlet().MinPlayersRequired + "-4 PLAYERS";
        descriptionText.text = new GameModeGauntlet().Description;
    }

    
}
