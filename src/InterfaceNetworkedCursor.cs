/*
 * Relays a player's cursor input (the A, B, X and Y buttons and four-way navigation) to the other
 * peers and replays it on the matching local cursor. Each input has a Broadcast method that sends
 * an RPC with NetworkReceivers.Others, so the sending peer does not run the handler itself. Each
 * input also has a [BRPC] Receive method that finds the cursor with the same playerId and calls
 * the matching action on it. The shared cursors array must be filled, and each cursor given this
 * object as its networkedCursor, before any input arrives. Start does this here, and the derived
 * interfaces repeat it after building their own arrays.
 */
using BeardedManStudios.Network;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.UI;

public class InterfaceNetworkedCursor : SimpleNetworkedMonoBehavior
{
	/// <summary>
	/// Filled by the derived classes in their own Start, with one cursor per player interface.
	/// </summary>
	[HideInInspector]
	protected InterfaceCursor[] cursors;

	void Start()
	{
		// cursors must already be assigned here, or the loop has nothing to iterate.
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].networkedCursor = this;
			cursors[i].SetUp();
		}
	}

	public virtual void BroadcastAButtonPress(int playerId)
	{
		// The RPC is addressed by method name, so this string must match the Receive method
		// exactly.
		RPC("ReceiveAButtonPress", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveAButtonPress(int playerId)
	{
		// Linear search: only the first cursor with this playerId acts, and an id with no cursor
		// is dropped without effect.
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].AButtonPress();
				return;
			}
		}
	}
	public virtual void BroadcastXButtonPress(int playerId)
	{
		RPC("ReceiveXButtonPress", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveXButtonPress(int playerId)
	{
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].XButtonPress();
				return;
			}
		}
	}
	public virtual void BroadcastYButtonPress(int playerId)
	{
		RPC("ReceiveYButtonPress", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveYButtonPress(int playerId)
	{
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].YButtonPress();
				return;
			}
		}
	}
	public virtual void BroadcastBButtonPress(int playerId)
	{
		RPC("ReceiveBButtonPress", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveBButtonPress(int playerId)
	{
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].BButtonPress();
				return;
			}
		}
	}
	public virtual void BroadcastNavigateNorth(int playerId)
	{
		RPC("ReceiveNavigateNorth", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveNavigateNorth(int playerId)
	{
		Debug.Log("ReceiveNavigateNorth - playerId: " + playerId);
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].NavigateNorth();
				return;
			}
		}
	}
	public virtual void BroadcastNavigateEast(int playerId)
	{
		RPC("ReceiveNavigateEast", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveNavigateEast(int playerId)
	{
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].NavigateEast();
				return;
			}
		}
	}
	public virtual void BroadcastNavigateSouth(int playerId)
	{
		RPC("ReceiveNavigateSouth", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveNavigateSouth(int playerId)
	{
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].NavigateSouth();
				return;
			}
		}
	}
	public virtual void BroadcastNavigateWest(int playerId)
	{
		RPC("ReceiveNavigateWest", NetworkReceivers.Others, playerId);
	}
	[BRPC]
	public virtual void ReceiveNavigateWest(int playerId)
	{
		for(int i = 0; i < cursors.Length; i++)
		{
			if(cursors[i].playerId == playerId)
			{
				cursors[i].NavigateWest();
				return;
			}
		}
	}
}
