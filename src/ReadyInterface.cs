/*
 * Shows one player's ready screen. B sends the player back. While this panel is enabled, the
 * status text is refreshed on every active-player update from GameLoadOutController and reads
 * Ready once enough players are active for the current mode.
 */
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class ReadyInterface : MonoBehaviour
{
    public Text readyText;
    public PlayerInterfaceController playerInterface;
    public int playerId;

    Player rewire;

    // Use this for initialization
    void Awake ()
    {
        rewire = ReInput.players.GetPlayer(playerId);
    }

    void OnEnable()
    {
        GameLoadOutController.OnPlayerActiveUpdate += SetReadyText;
    }

    void OnDisable()
    {
        GameLoadOutController.OnPlayerActiveUpdate -= SetReadyText;
    }

    // Update is called once per frame
    void Update ()
    {
        if (Time.timeScale > 0)
        {
            //If the player pressed B, go back
            if (rewire.GetButtonDown("B"))
            {
                playerInterface.ReadyBack();
            }
        }
    }

    public void SetReadyText()
    {
        int reqPlayers = GameMode.GetGameModeSettings(ApplicationData.CurrentGameData.CurrentGameMode).MinPlayersRequired;
        // With a mode minimum of 2 and one active player, the text reads Waiting for other
        // players.
        if(GameLoadOutController.instance.PlayerActiveCount >= reqPlayers)
        {
            SetReadyText("Ready");
        } 
        else
        {
            SetReadyText("Waiting for other players");
        }
    }

    public void SetReadyText(string txt)
    {
        readyText.text = txt;
    }
}
