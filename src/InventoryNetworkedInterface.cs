/*
 * Binds each player's inventory cursor to the networked cursor relay. Start reads one
 * InventoryController per entry of GameLoadOutController.instance.playerInterfaceControllers and
 * copies its cursor into cursors at the same index. It then wires and sets up each cursor, and
 * Awake stores the static instance.
 */
using BeardedManStudios.Network;
using UnityEngine;

public class InventoryNetworkedInterface : InterfaceNetworkedCursor
{
	public static InventoryNetworkedInterface instance;
	InventoryController[] inventoryInterfaces;


	void Awake()
	{
		instance = this;
	}
	void Start()
	{
		inventoryInterfaces = new InventoryController[GameLoadOutController.instance.playerInterfaceControllers.Length];
		cursors = new InterfaceCursor[inventoryInterfaces.Length];
		for(int i = 0; i < inventoryInterfaces.Length; i++)
		{
			inventoryInterfaces[i] = GameLoadOutController.instance.playerInterfaceControllers[i].inventoryObj.GetComponent<InventoryController>();
			cursors[i] = inventoryInterfaces[i].cursor;
		}
		for(int i = 0; i < cursors.Length; i++)
		{
			cursors[i].networkedCursor = this;
			cursors[i].SetUp();
		}
	}
}
