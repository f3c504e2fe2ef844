/*
 * Collects one cursor per player from the dugout interfaces that the load-out controller holds,
 * and binds each cursor back to this shared networked cursor. Awake publishes the static instance.
 * Start builds the arrays and needs GameLoadOutController.instance to be populated by then.
 */
using UnityEngine;

public class DugoutNetworkedInterface : InterfaceNetworkedCursor
{
	public static DugoutNetworkedInterface instance;

	private DugOutInterface[] dugoutInterfaces;

	void Awake()
	{ 
		instance = this;
	}

	void Start()
	{
		dugoutInterfaces = new DugOutInterface[GameLoadOutController.instance.playerInterfaceControllers.Length];
		cursors = new InterfaceCursor[dugoutInterfaces.Length];
		for (int i=0; i<dugoutInterfaces.Length; i++)
		{
			dugoutInterfaces[i] = GameLoadOutController.instance.playerInterfaceControllers[i].dugoutInterfaceObj.GetComponent<DugOutInterface>();
			cursors[i] = dugoutInterfaces[i].cursor;
		}

		for (int i=0; i<cursors.Length; i++)
		{
			cursors[i].networkedCursor = this;
			cursors[i].SetUp();
		}
	}
}
