/*
 * Keeps ability-point spending in each player's trainer interface in step across peers. Start
 * collects one TrainerInterface per player from GameLoadOutController and wires their cursors to
 * this relay. BroadcastSpendAbility sends the choice only from the peer whose lobby member is
 * local. ReceiveSpendAbility runs on every peer, the sender included, and applies the choice after
 * a bounds check.
 */
using BeardedManStudios.Network;
using UnityEngine;

public class TrainerNetworkedInterface : InterfaceNetworkedCursor
{
	public static TrainerNetworkedInterface instance;
	TrainerInterface[] trainerInterfaces;

	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		trainerInterfaces = new TrainerInterface[GameLoadOutController.instance.playerInterfaceControllers.Length];
		cursors = new InterfaceCursor[trainerInterfaces.Length];
		for(int i = 0; i < trainerInterfaces.Length; i++) 
		{
			trainerInterfaces[i] = GameLoadOutController.instance.playerInterfaceControllers[i].trainerInterfaceObj.GetComponent<TrainerInterface>();
            cursors[i] = trainerInterfaces[i].cursor;
		}
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].networkedCursor = this;
			cursors[i].SetUp();
		}
	}
	public void BroadcastSpendAbility(int playerId, int abilityId)
	{
		MultiplayerUser user = ApplicationData.CurrentLobbyData.GetGroupMembers()[playerId];
		if(user.LocalUser)
		{
			// NetworkReceivers.All routes the owner's own spend through ReceiveSpendAbility as
			// well.
			RPC("ReceiveSpendAbility", NetworkReceivers.All, playerId, abilityId);
		}
	}
	[BRPC]
	public void ReceiveSpendAbility(int playerId, int abilityId)
	{
		Debug.Log("ReceiveSpendAbility - player: " + playerId);
		if(playerId < 0 || playerId >= trainerInterfaces.Length)
			return;
		trainerInterfaces[playerId].ProcessAbilityPoint(abilityId);
	}
}
