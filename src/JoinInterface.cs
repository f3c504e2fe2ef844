using Rewired;
using UnityEngine;

/// <summary>
/// Join screen for one player slot. Input is ignored while paused.
/// </summary>
public class JoinInterface : MonoBehaviour
{
    public PlayerInterfaceController playerInterface;
    public int playerId;

    Player rewire;
	// Use this for initialization
	void Awake ()
    {
        rewire = ReInput.players.GetPlayer(playerId);
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (Time.timeScale > 0)
        {
            //If the player pressed A, join the game
            if (rewire.GetButtonDown("A"))
            {
                InterfaceAudio.instance.PlayAudio(InterfaceAudio.AudioType.Select);
                playerInterface.PlayerJoin();
            }
            else if (rewire.GetButtonDown("B"))
            {
                // B here pauses the game on behalf of this player.
                PauseController.instance.PauseGame(true, playerId);
            }
        }
    }
}
