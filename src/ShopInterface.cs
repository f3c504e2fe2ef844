/*
 * Runs one player's item shop. Awake works out the round, then either rolls tiered items locally
 * or asks ShopNetworkedInterface to sync them. SetNewItems fills currentItems, UpdateInterface
 * draws the slots and the highlighted item's details, and slotSoldOut marks slots already bought.
 * Buying and bribing check gold, then either broadcast in networked games or go straight to
 * ProcessBuyItem and ProcessBribe. Those check gold again before charging it, updating PlayerData
 * and the player card, and redrawing. curItemId remembers the highlighted slot, with -1 meaning
 * the bribe option.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShopInterface : MonoBehaviour
{
    public PlayerInterfaceController playerInterfaceController;
    int playerId;
    /// <summary>
    /// In Gauntlet this is DungeonSection minus one, so the first section counts as round 0, like
    /// the first regular round.
    /// </summary>
    int gameRound;

    /// <summary>
    /// Starts empty; while it is empty every slot shows the sold-out sprite and no item details are
    /// drawn.
    /// </summary>
    GameObject[] currentItems = new GameObject[0];
    public Image[] itemSlotImages;

    public Text itemTitleText;
    public Text itemDescText;
    public Text itemPriceText;

    /// <summary>
    /// Defaults to 0, so the first redraw shows slot 0's details.
    /// </summary>
    int curItemId;

    public Color itemInfoColour;

    public Color[] textColour;
    public Color[] goldColour;

    public Sprite soldOutSprite;
    /// <summary>
    /// One flag per slot, sized for six slots, so itemSlotImages must not have more.
    /// </summary>
    bool[] slotSoldOut = new bool[6];

    public InterfaceCursor cursor;

    public void Awake()
    {
        playerId = playerInterfaceController.playerId;

        if (ApplicationData.CurrentGameData.CurrentGameMode != GameMode.ModeType.Gauntlet)
        {
            gameRound = ApplicationData.CurrentGameData.GameRound;
        }
        else
        {
            gameRound = ApplicationData.CurrentGameData.DungeonSection - 1;
        }

        //Set Shop
        if (!ApplicationData.CurrentGameData.NetworkedGame)
        {
            // Three tier 1, three tier 2 and two tier 3 items are rolled; SetNewItems picks from
            // them what the round needs.
            GameObject[] tier1Items = ItemAtlas.instance.GetRandomItems(3, Item.ItemTier.Tier1);
            GameObject[] tier2Items = ItemAtlas.instance.GetRandomItems(3, Item.ItemTier.Tier2);
            GameObject[] tier3Items = ItemAtlas.instance.GetRandomItems(2, Item.ItemTier.Tier3);

            SetNewItems(tier1Items, tier2Items, tier3Items);
        }
        else
        {
            // No items are set here in networked games, so currentItems stays empty until
            // SetNewItems is called.
            ShopNetworkedInterface.instance.BroadcastUpdateInterface(playerId);
        }
    }

    void OnEnable()
    {
        ShopAudio.instance.PlayEnter();
        // Awake runs before OnEnable on the same object, so locally rolled items are already in
        // place for this first draw.
        UpdateInterface();
    }

    public void Back()
    {
        playerInterfaceController.ShopBack();
    }

    public void UpdateInterface()
    {
        for (int i = 0; i < itemSlotImages.Length; i++)
        {
            if (!slotSoldOut[i] && currentItems.Length > 0)
            {
                itemSlotImages[i].sprite = currentItems[i].GetComponent<Item>().itemIcon;
            }
            else
            {
                itemSlotImages[i].sprite = soldOutSprite;
            }
        }

        // Skipped for -1 so the bribe text stays put while the slots are redrawn.
        if(curItemId != -1) SetItemInterface(curItemId);
    }

    public void SetNewItems(GameObject[] tier1Items, GameObject[] tier2Items, GameObject[] tier3Items)
    {
        // Fresh flags restock every slot, which is how a bribe refreshes sold-out slots.
        slotSoldOut = new bool[6];

        //If this is the first round, only the starting items are offered
        if (gameRound == 0)
        {
            currentItems = ItemAtlas.instance.GetStartingItems();
            // Returns before setting slot sprites; UpdateInterface draws them.
            return;
        }
        else
        {
            currentItems = new GameObject[itemSlotImages.Length];
            for (int i = 0; i < itemSlotImages.Length; i++)
            {
                // Round 1 with six slots: slots 0 to 2 take tier 1 and slots 3 to 5 take tier 2,
                // so the tier 3 roll goes unused.
                if (gameRound == 1)
                {
                    if (i < 3)
                    {
                        currentItems[i] = tier1Items[i];
                    }
                    else
                    {
                        currentItems[i] = tier2Items[i - 3];
                    }
                }
                else if (gameRound > 1)
                {
                    {
                        // Later rounds with six slots take two from each tier; slot 4 gets
                        // tier3Items[0], so only two of the three tier 1 and tier 2 rolls show.
                        if (i < 2)
                        {
                            currentItems[i] = tier1Items[i];
                        }
                        else if (i < 4)
                        {
                            currentItems[i] = tier2Items[i - 2];
                        }
                        else
                        {
                            currentItems[i] = tier3Items[i - 4];
                        }
                    }
                }

                itemSlotImages[i].sprite = currentItems[i].GetComponent<Item>().itemIcon;
            }
        }
    }

    public void BuyItem(int _interfaceId)
    {
        // A sold-out slot still holds its item, so this lookup works before the sold-out check.
        Item currentItem = currentItems[_interfaceId].GetComponent<Item>();
        PlayerData _playerData = playerInterfaceController.ThisPlayerData;

        //If the item is sold out, return
        if (slotSoldOut[_interfaceId])
        {
            ShopAudio.instance.PlaySoldOut();
            InterfaceAudio.instance.PlayFailAudio();
        }
        else if (_playerData.Gold >= currentItem.goldValue) //Check if there is enough gold to purchase item
        {
            // The gold check here only filters the request; ProcessBuyItem checks again before
            // charging.
            if (ApplicationData.CurrentGameData.NetworkedGame)
            {
                ShopNetworkedInterface.instance.BroadcastPurchase(playerId, _interfaceId, (int)currentItem.itemType);
            }
            else
            {
                ProcessBuyItem(_interfaceId, (int)currentItem.itemType);
            }
        }
        else
        {
            //Play failure sound
            ShopAudio.instance.PlayFail();
            InterfaceAudio.instance.PlayFailAudio();
        }
    }

    public void ProcessBuyItem(int _interfaceId, int _itemType)
    {
        PlayerData _playerData = playerInterfaceController.ThisPlayerData;
        // The item is looked up by type through ItemAtlas, so the networked path needs only the
        // slot index and the type.
        Item currentItem = ItemAtlas.instance.GetItem((ItemType)_itemType);

        if (_playerData.Gold >= currentItem.goldValue)
        {
            //Set the slot as sold Out
            slotSoldOut[_interfaceId] = true;

            //Play purchase sound and take gold
            ShopAudio.instance.PlayPurchase();
            InterfaceAudio.instance.PlaySelectAudio();

            // A player with 12 gold buying a 5 gold item is left with 7.
            _playerData.Gold -= currentItem.goldValue;

            //Set the current items in player data to include this purchase
            _playerData.PlayerItemIds.Add((int)currentItem.itemType);

            //Update player interface
            GameLoadOutController.instance.playerInterfaceControllers[playerId].playerCardInterface.AddItem(currentItem);
            GameLoadOutController.instance.playerInterfaceControllers[playerId].playerCardInterface.UpdateGold();
            SetItemInterface(_interfaceId);
            // SetItemInterface has just set curItemId to this slot, so this redraw swaps its
            // sprite and shows it as sold out.
            UpdateInterface();
        }
    }

    public void Bribe()
    {
        //Make sure bribing is only available post first game
        if (gameRound != 0)
        {
            PlayerData _playerData = playerInterfaceController.ThisPlayerData;

            // Same two-step check as buying: the request is filtered here, and ProcessBribe checks
            // again.
            if (_playerData.Gold >= _playerData.BribeCost)
            {
                if (ApplicationData.CurrentGameData.NetworkedGame)
                {
                    ShopNetworkedInterface.instance.BroadcastBribe(playerId);
                }
                else
                {
                    ProcessBribe();
                }
            }
            else
            {
                //Play failure sound
                ShopAudio.instance.PlayFail();
                InterfaceAudio.instance.PlayFailAudio();
            }
        }
        else
        {
            InterfaceAudio.instance.PlayFailAudio();
        }
    }

    public void ProcessBribe()
    {
        PlayerData _playerData = playerInterfaceController.ThisPlayerData;
        if (_playerData.Gold >= _playerData.BribeCost)
        {
            //Play Purchase sound and take gold
            ShopAudio.instance.PlayBribe();
            InterfaceAudio.instance.PlaySelectAudio();
            _playerData.Gold -= _playerData.BribeCost;
            // Each bribe raises the next price by 2: 10 gold at a cost of 4 leaves 6 gold and a
            // new cost of 6.
            _playerData.BribeCost += 2;

            GameLoadOutController.instance.playerInterfaceControllers[playerId].playerCardInterface.UpdateGold();

            //Get items and set interface
            GameObject[] tier1Items = ItemAtlas.instance.GetRandomItems(3, Item.ItemTier.Tier1);
            GameObject[] tier2Items = ItemAtlas.instance.GetRandomItems(3, Item.ItemTier.Tier2);
            GameObject[] tier3Items = ItemAtlas.instance.GetRandomItems(2, Item.ItemTier.Tier3);

            // New rolls with the sold-out flags reset; the round rules in SetNewItems still apply.
            SetNewItems(tier1Items, tier2Items, tier3Items);
            UpdateInterface();
        }
    }

    public void SetItemInterface(int _interfaceId)
    {
        PlayerData _playerData = playerInterfaceController.ThisPlayerData;
        // Remembered so that UpdateInterface can redraw this slot after a purchase or restock.
        curItemId = _interfaceId;

        if (currentItems.Length > 0)
        {
            //If slot not sold out
            if (!slotSoldOut[_interfaceId])
            {
                Item itemComponent = currentItems[_interfaceId].GetComponent<Item>();

                //Set the title text and title text colour
                itemTitleText.text = itemComponent.itemName.ToUpper();
                // Colours come in title and description pairs per tier: a tier with value 1 uses
                // entries 0 and 1, and value 3 uses 4 and 5. Entries 6 and 7 serve sold out, exit
                // and bribe, so textColour needs eight entries.
                itemTitleText.color = textColour[((int)itemComponent.itemTier - 1) * 2];

                //Set the description text, info included, and set the color
                itemDescText.text = itemComponent.Information(itemInfoColour);
                itemDescText.color = textColour[((int)itemComponent.itemTier - 1) * 2 + 1];

                //Set the gold text based on if you have enough gold or not, and set the color
                Color pColour = goldColour[1];
                // goldColour[0] marks a price the player can pay, and goldColour[1] one they
                // cannot.
                if (_playerData.Gold >= itemComponent.goldValue) pColour = goldColour[0];

                itemPriceText.text = (itemComponent.goldValue) + "g";
                itemPriceText.color = pColour;
            }
            else
            {
                // The sprite is set here as well, so a freshly bought slot switches at once.
                itemSlotImages[_interfaceId].sprite = soldOutSprite;
                itemTitleText.text = "SOLD OUT";
                itemTitleText.color = textColour[6];
                itemDescText.text = "No more left.";
                itemDescText.color = textColour[7];
                itemPriceText.text = string.Empty;
            }
        }
    }

    public void ExitHighlight()
    {
        // curItemId is left as it was, so a later UpdateInterface draws the last highlighted item
        // over this text.
        itemTitleText.text = "EXIT";
        itemTitleText.color = textColour[6];
        itemDescText.text = "You come back now.";
        itemDescText.color = textColour[7];
        itemPriceText.text = string.Empty;
    }

    public void BribeHighlight()
    {
        PlayerData _playerData = playerInterfaceController.ThisPlayerData;

        //Make sure bribing is only available post first game
        if (gameRound != 0)
        {
            // -1 tells UpdateInterface not to redraw item details over the bribe text.
            curItemId = -1;
            itemTitleText.text = "BRIBE";
            itemTitleText.color = textColour[6];
            itemDescText.text = "Refresh the current items for sale. Bribe cost increases by 2 gold.";
            itemDescText.color = textColour[7];
            itemPriceText.text = string.Empty;

            //Set the gold text based on if you have enough gold or not
            Color pColour = goldColour[1];
            if (_playerData.Gold >= _playerData.BribeCost) pColour = goldColour[0];

            itemPriceText.text = _playerData.BribeCost.ToString() + "g";
            itemPriceText.color = pColour;
        }
        else
        {
            // This pre-game branch leaves curItemId and the title colour unchanged.
            itemTitleText.text = "BRIBE";
            itemDescText.text = "Zug can not be \nbribed pre game.";
            itemDescText.color = textColour[7];
            itemPriceText.text = string.Empty;
        }
    }
}
