/*
 * Shows a player's held items as a row of icons and fills title, description and gold text for the
 * slot under the cursor. Each enable reads the player id from a sibling component, copies that
 * player's item ids from the load-out controller and highlights slot 0. InterfaceBack hands
 * control back to the player's interface controller.
 */
using UnityEngine;
using UnityEngine.UI;

public class InventoryController : MonoBehaviour {

	private int playerId;
	private int[] playerItemIds = new int[0];
	public Sprite lockedIcon;
	public Text titleText;
	public Text descText;
	public Text goldText;
	public Image[] iconImages;
	public Color itemInfoColour;
	public Color[] colours;
	public Color[] exitColours;
	public InterfaceCursor cursor;

	void OnEnable(){

		SetUpInterface();

	}

	void SetUpInterface(){

		playerId = GetComponent<InterfacePlayerId> ().playerId;

		playerItemIds = GameLoadOutController.instance.playerInterfaceControllers[playerId].ThisPlayerData.PlayerItemIds.ToArray();

		for (int i = 0; i < iconImages.Length; i++) {

			if (i < playerItemIds.Length) {

				iconImages [i].sprite = ItemAtlas.instance.GetItemPrefab ((ItemType)playerItemIds [i]).GetComponent<Item> ().itemIcon;

			} else {

				// Slots past the last held item show the locked icon, and CursorHighlight blanks
				// all three texts for them.
				iconImages [i].sprite = lockedIcon;

			}

		}

		CursorHighlight (0);

	}

	public void CursorHighlight(int iconIndex){

		if (iconIndex < playerItemIds.Length) {

			Item item = ItemAtlas.instance.GetItemPrefab ((ItemType)playerItemIds [iconIndex]).GetComponent<Item> ();

			titleText.text = item.itemName;

			// colours holds two entries per item tier: tier t uses index 2t for the title and 2t+1
			// for the description, so tier 1 reads colours[2] and colours[3].
			titleText.color = colours[((int)item.itemTier * 2)];

			descText.text = item.Information (itemInfoColour);
			descText.color = colours[((int)item.itemTier * 2) + 1];

			goldText.text = item.goldValue + "g";

		} else {

			titleText.text = string.Empty;

			descText.text = string.Empty;

			goldText.text = string.Empty;

		}

	}
		
	public void ExitHighlight(){

		titleText.text = "Exit";

		titleText.color = exitColours[0];

		descText.text = "Exit inventory.";

		descText.color = exitColours[1];

		goldText.text = string.Empty;

	}

	public void InterfaceBack(){

		GameLoadOutController.instance.playerInterfaceControllers [playerId].InventoryBack ();

	}

}
