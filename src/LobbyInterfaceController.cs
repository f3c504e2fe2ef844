/*
 * Drives the lobby screen from controller input and lobby events. Each frame it polls every
 * Rewired player and maps A, B, Y and Start to join, leave, invite and matchmaking calls on
 * LobbyController.instance. Slot labels are refreshed only when LobbyController.OnLobbyUpdate
 * fires, and the component listens for it only while enabled.
 */
using UnityEngine;
using UnityEngine.UI;
using Rewired;

public class LobbyInterfaceController : MonoBehaviour
{
	public Text titleText;
    public Text[] slotText;

    void OnEnable()
    {
        LobbyController.OnLobbyUpdate += OnLobbyUpdate;
    }
    void OnDisable()
    {
		// Unsubscribing here keeps the static event from calling into a disabled or destroyed
		// component.
		LobbyController.OnLobbyUpdate -= OnLobbyUpdate;
    }

	void Update()
	{
		for(int i = 0; i < ReInput.players.playerCount; i++)
		{
			Player player = ReInput.players.GetPlayer(i);
			// The else-if chain acts on at most one button per player per frame, with A taking
			// priority.
			if(player.GetButtonDown("A"))
				Join(i);
			else if(player.GetButtonDown("B"))
				Leave(i);
			else if(player.GetButtonDown("Y"))
				Invite(i);
			else if(player.GetButtonDown("Start"))
				StartMatchmaking();
		}
	}
	
	public void Join(int controllerId)
	{
		LobbyController.instance.LocalJoin(controllerId);
	}
	public void Leave(int controllerId)
	{
		LobbyController.instance.LocalLeave(controllerId);
	}
	public void Invite(int controllerId)
	{
		LobbyController.instance.Invite(controllerId);	
	}
	public void StartMatchmaking()
	{
		LobbyController.instance.StartMatchMaking();
	}
	public void OnLobbyUpdate()
	{
		if(LobbyController.instance.multiplayerLobby == null)
			return;
		MultiplayerUser[] members = LobbyController.instance.multiplayerLobby.GetGroupMembers();
		for(int i = 0; i < slotText.Length; i++)
		{
			// Example with one member and four slots: slot 0 shows the member's name, slot 1 shows
			// Press A to join, and slots 2 and 3 show Slot 2 and Slot 3.
			if(i < members.Length)
				slotText[i].text = members[i].Name;
			else if(i <= 1)
				slotText[i].text = "Press A to join";
			else if(i > 1)
				slotText[i].text = "Slot " + i;
		}
	}
}
