/*
 * Activates and fills in one on-screen card per player from the current game data; Awake publishes
 * the static instance other code calls.
 */
using UnityEngine;

public class PlayerCardController : MonoBehaviour 
{
    public static PlayerCardController  instance;

    public PlayerCardInterface[]        playerCards;
	
    // Use this for initialization
	void Awake ()
    {
        instance = this;
    }

    public void Initiate(int _playerDataIndex)
    {
        // Cards are picked by playerId, not by the data index passed in.
        PlayerData playerData       = ApplicationData.CurrentGameData.PlayerGameData[_playerDataIndex];

        playerCards[playerData.playerId].gameObject.SetActive(true);
        playerCards[playerData.playerId].Initiate(playerData.Hero, playerData.Team, playerData);

        playerCards[playerData.playerId].Enable();
    }

    public void PlayerDied(int _playerId)
    {
    }
}
