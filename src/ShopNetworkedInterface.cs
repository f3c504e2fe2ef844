/*
 * Keeps each player's shop in step across peers. Only the peer whose lobby member for that slot is
 * local draws three random item ids per tier. It serialises them as JSON and sends them to all
 * peers, itself included, so every machine shows the same stock. Bribes and purchases follow the
 * same pattern: only the owner broadcasts, and every peer applies the change. Start builds
 * shopInterfaces and cursors in parallel, so one index names the same player in both.
 */
using BeardedManStudios.Network;
using Newtonsoft.Json;
using UnityEngine;

public class ShopNetworkedInterface : InterfaceNetworkedCursor
{
	public static ShopNetworkedInterface instance;
	ShopInterface[] shopInterfaces;
	
	/// <summary>
	/// Wire format for a shop's stock. It holds item ids rather than GameObjects, so it can travel
	/// as JSON and be resolved back through ItemAtlas on each peer.
	/// </summary>
	public class ShopItemData
	{
		public int[] tier1Items;
		public int[] tier2Items;
		public int[] tier3Items;
	}

	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		shopInterfaces = new ShopInterface[GameLoadOutController.instance.playerInterfaceControllers.Length];
		cursors = new InterfaceCursor[shopInterfaces.Length];
		for(int i = 0; i < shopInterfaces.Length; i++)
		{
			shopInterfaces[i] = GameLoadOutController.instance.playerInterfaceControllers[i].shopInterfaceObj.GetComponent<ShopInterface>();
			cursors[i] = shopInterfaces[i].cursor;
		}
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].networkedCursor = this;
			cursors[i].SetUp();
		}
	}

	public void BroadcastUpdateInterface(int playerId)
	{
		// playerId is also the index into the lobby's member list, so it must match the order of
		// GetGroupMembers.
		MultiplayerUser user = ApplicationData.CurrentLobbyData.GetGroupMembers()[playerId];
		if(user.LocalUser)
		{
			ShopItemData item = new ShopItemData();
			item.tier1Items = ItemAtlas.instance.GetRandomItemIds(3, Item.ItemTier.Tier1);
			item.tier2Items = ItemAtlas.instance.GetRandomItemIds(3, Item.ItemTier.Tier2);
			item.tier3Items = ItemAtlas.instance.GetRandomItemIds(3, Item.ItemTier.Tier3);
			string json = JsonConvert.SerializeObject(item);
			// All rather than Others, so the sender applies the stock through this same receive
			// path and matches the other peers.
			RPC("ReceiveUpdateInterface", NetworkReceivers.All, playerId, json);
		}
	}
	[BRPC]
	public void ReceiveUpdateInterface(int playerId, string json)
	{
		Debug.Log("ReceiveUpdateInterface - player: " + playerId);
		// Rejects ids outside the shop array before the JSON is parsed.
		if(playerId < 0 || playerId >= shopInterfaces.Length)
			return;
		ShopItemData item = JsonConvert.DeserializeObject<ShopItemData>(json);
		// Deserialising the JSON text null gives null, and the shop is then left unchanged.
		if(item == null)
			return;
		GameObject[] tier1Items = ItemAtlas.instance.GetItemsFromIds(item.tier1Items);
		GameObject[] tier2Items = ItemAtlas.instance.GetItemsFromIds(item.tier2Items);
		GameObject[] tier3Items = ItemAtlas.instance.GetItemsFromIds(item.tier3Items);
		shopInterfaces[playerId].SetNewItems(tier1Items, tier2Items, tier3Items);
		shopInterfaces[playerId].UpdateInterface();
	}

	public void BroadcastBribe(int playerId)
	{
		MultiplayerUser user = ApplicationData.CurrentLobbyData.GetGroupMembers()[playerId];
		if(user.LocalUser)
		{
			RPC("ReceiveBribe", NetworkReceivers.All, playerId);
		}
	}
	[BRPC]
	public void ReceiveBribe(int _playerId)
	{
		Debug.Log("ReceiveBribe");
		if(_playerId < 0 || _playerId >= shopInterfaces.Length)
			return;
		shopInterfaces[_playerId].ProcessBribe();
	}

	public void BroadcastPurchase(int playerId, int _interfaceId, int _itemType)
	{
		MultiplayerUser user = ApplicationData.CurrentLobbyData.GetGroupMembers()[playerId];
		if(user.LocalUser)
		{
			// Sends the interface and item type as raw ints; each peer's ShopInterface interprets
			// them.
			RPC("ReceivePurchase", NetworkReceivers.All, playerId, _interfaceId, _itemType);
		}
	}
	[BRPC]
	public void ReceivePurchase(int playerId, int _interfaceId, int _itemType)
	{
		Debug.Log("ReceivePurchase - player: " + playerId + ", interfaceId: " + _interfaceId + ", itemType: " + _itemType);
		if(playerId < 0 || playerId >= shopInterfaces.Length)
			return;
		shopInterfaces[playerId].ProcessBuyItem(_interfaceId, _itemType);
	}
}
