/*
 * Fills a shared game-mode preview panel. Two setters each write a player-count line, a
 * description and a sprite from gameModeSprites, while BackHighlight blanks the texts and hides
 * the image. Every call hides comingSoonObj.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameModeInterface : MonoBehaviour 
{
    public Image gameModeImage;
    public Text gameModePlayerText;
    public Text gameModeDescription;
    public GameObject comingSoonObj;

    public Sprite[] gameModeSprites;

    public void SetOnlineInterface()
    {
        gameModeImage.gameObject.SetActive(true);
        gameModePlayerText.text = "2-4 PLAYERS";
        gameModeDescription.text = "The way Dungeon League was meant to be played, friends in the same room yelling at each other.";
        // Index 0 is the online picture and SetLocalInterface uses index 1, so the array needs at
        // least two sprites.
        gameModeImage.sprite = gameModeSprites[0];
        comingSoonObj.SetActive(false);
    }
    
    public void SetLocalInterface()
    {
        gameModeImage.gameObject.SetActive(true);
        gameModePlayerText.text = "1-4 PLAYERS";
        gameModeDescription.text = "What are you doing? Play Tournament.";
        gameModeImage.sprite = gameModeSprites[1];
        comingSoonObj.SetActive(false);
    }

    public void BackHighlight()
    {
        gameModePlayerText.text = string.Empty;
        gameModeDescription.text = string.Empty;
        comingSoonObj.SetActive(false);
        gameModeImage.gameObject.SetActive(false);
    }
}
