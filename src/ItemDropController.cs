/*
 * Decides what, if anything, spawns when a monster dies, a chest opens or a breakable breaks. Each
 * entry point rolls 1 to 100 against chances that depend on game mode and player count. It then
 * hands off to DropItem, DropGold or DropPotion, which instantiate prefabs from ItemAtlas and
 * start their drop behaviour. Gauntlet mode uses lower item odds and, for chests and breakables,
 * takes the tier from the dungeon section instead of the game round. The static instance is set in
 * Awake, and gameData must be assigned before any gold drop because DropGold reads its round.
 */
using UnityEngine;

public class ItemDropController : MonoBehaviour {

	public static ItemDropController instance;
	public GameObject itemGoldPrefab;
	public GameObject itemHealthPotionPrefab;
	
	[HideInInspector]
	public GameData gameData;
	
	void Awake() {
        instance = this;
	}

	/// <summary>
	/// Example: outside Gauntlet with two players the chance is 12 + 8 × 2 = 28, so a roll of 1–28
	/// drops something. dropRateInc lowers the roll and so raises the odds. With no current game
	/// data the chance stays 0.
	/// </summary>
	public void MonsterDrop(int monsterTier, Vector3 dropPos, int dropRateInc = 0) {
		int roll = Random.Range(1, 101);
		roll -= dropRateInc;
		int dropChance = 0;
		if (ApplicationData.CurrentGameData != null) {
            int dropRateMod = 0;
            if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
                dropChance = 5;
                dropRateMod = 4;
            }
            else {
                dropChance = 12;
                dropRateMod = 8;
            }
			dropChance += dropRateMod * ApplicationData.CurrentGameData.PlayerGameData.Length;
		}
		if (roll > dropChance) {
			return;
		}

		int roll1 = Random.Range(1, 101);
        // Gauntlet split: 95–100 item, 65–94 gold, 1–64 potion. For items the tier is clamped to
        // 1–3 and rerolled downward: a tier-3 monster gives tier 1 on 70%, tier 2 on 20% and tier
        // 3 on 10%; tier 2 splits 70/30; tier 1 stays.
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
            if (roll1 >= 95) {
                monsterTier = Mathf.Clamp(monsterTier, 1, 3);
                roll1 = Random.Range(1, 101);
                if (monsterTier == 3) {
                    if (roll1 <= 70) {
                        monsterTier = 1;
                    }
                    else if (roll1 <= 90) {
                        monsterTier = 2;
                    }
                    else if (roll1 <= 100) {
                        monsterTier = 3;
                    }
                }
                else if (monsterTier == 2) {
                    if (roll1 <= 70) {
                        monsterTier = 1;
                    }
                    else if (roll1 <= 100) {
                        monsterTier = 2;
                    }
                }
                DropItem(dropPos, monsterTier);
            }
            else if (roll1 >= 65) {
                DropGold(dropPos, monsterTier);
            }
            else {
                DropPotion(dropPos, monsterTier);
            }
        }
        else {
            // Other modes: 90–100 item, 20–89 gold, 1–19 potion. The item tier drops by 2 on a
            // reroll of 1–10 and by 1 on 11–30; DropItem later clamps any result below 1 back to
            // 1.
            if (roll1 >= 90) {
                roll1 = Random.Range(1, 101);
                if (roll1 <= 10) {
                    monsterTier -= 2;
                }
                else if (roll1 <= 30) {
                    monsterTier -= 1;
                }
                DropItem(dropPos, monsterTier);
            }
            else if (roll1 >= 20) {
                DropGold(dropPos, monsterTier);
            }
            else {
                DropPotion(dropPos, monsterTier);
            }
        }
    }


    /// <summary>
    /// Always drops something, with no first chance roll. Outside Gauntlet: 75–100 item, 15–74
    /// gold, 1–14 potion; Gauntlet uses 85 and 40 as the thresholds. Gold is always passed tier 1
    /// here.
    /// </summary>
    public void ChestDrop(Vector3 dropPos, int dropRateInc = 0) {
        int roll = Random.Range(1, 101);
        int curGameRound = ApplicationData.CurrentGameData.GameRound;
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
            curGameRound = ApplicationData.CurrentGameData.DungeonSection;
        }
        
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
            if (roll >= 85) {
                DropItem(dropPos, curGameRound);
            }
            else if (roll >= 40) {
                DropGold(dropPos, 1);
            }
            else {
                DropPotion(dropPos, curGameRound);
            }
        }
        else if (roll >= 75) {
            DropItem(dropPos, curGameRound);
        }
        else if (roll >= 15) {
            DropGold(dropPos, 1);
        }
        else {
            DropPotion(dropPos, curGameRound);
        }
    }

    /// <summary>
    /// The base chance is 30 plus 5 per player in Gauntlet or 10 per player otherwise, e.g. 40 for
    /// one non-Gauntlet player. With no game data nothing drops. dropRateInc both lowers the first
    /// roll and raises the second, pushing results toward items.
    /// </summary>
    public void BreakableDrop(Vector3 dropPos, int dropRateInc = 0) {
        int roll = Random.Range(1, 101);
        roll -= dropRateInc;
        int dropChance = 30;
        if (ApplicationData.CurrentGameData != null) {
            int dropChanceMod = 0;
            if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
                dropChanceMod = 5;
            }
            else {
                dropChanceMod = 10;
            }
            dropChance += dropChanceMod * ApplicationData.CurrentGameData.PlayerGameData.Length;
        }
        else {
            return;
        }
        if (roll > dropChance) {
            return;
        }

        int roll1 = Random.Range(1, 101);
        roll1 += dropRateInc;

        int curGameRound = ApplicationData.CurrentGameData.GameRound;
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
            curGameRound = ApplicationData.CurrentGameData.DungeonSection;
        }
        
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
            if (roll1 >= 95) {
                DropItem(dropPos, curGameRound);
            } 
            else if (roll1 >= 70) {
                DropGold(dropPos, 1);
            }
            else {
                DropPotion(dropPos, curGameRound);
            }
        }
        else if (roll1 >= 90) {
            DropItem(dropPos, curGameRound);
        } 
        else if (roll1 >= 30) {
            DropGold(dropPos, 1);
        }
        else {
            DropPotion(dropPos, curGameRound);
        }
    }

    /// <summary>
    /// Sums param rolls of 1–3 (Random.Range's int upper bound is exclusive), where param is tier
    /// plus round clamped to 1–5. Example: tier 2 in round 1 gives 3 rolls, so 3–9 gold. In
    /// Gauntlet that total is multiplied by the number of living players.
    /// </summary>
    void DropGold(Vector3 dropPos, int tier = 1) {
        var param = Mathf.Clamp(tier + gameData.GameRound, 1, 5); 
        var goldValue = 0;
        for (int i = 0; i < param; i++) { 
            goldValue += Random.Range(1, 4);
        }
        
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
            int numPlayer = 0;
            for (int p = 0; p < ApplicationData.CurrentGameData.PlayerGameData.Length; p++) {
                if (ApplicationData.CurrentGameData.PlayerGameData[p].alive) {
                    numPlayer++;
                }
            }
            goldValue = goldValue * numPlayer;
        }
         
         
        var itemGold = Instantiate(ItemAtlas.instance.GetItemPrefab(ItemType.Gold), dropPos, Quaternion.identity);
        var item = itemGold.GetComponent<ItemGold>();
        item.InitiateGold(goldValue);
        item.OnDrop();
    }

    /// <summary>
    /// The potion despawns after 15 seconds via ItemDropTimer, and the tier sets its heal amount
    /// and sprite.
    /// </summary>
    void DropPotion(Vector3 dropPos, int tier = 1) {
        var itemGold = Instantiate(ItemAtlas.instance.GetItemPrefab(ItemType.HealthPotion), dropPos, Quaternion.identity);
        itemGold.GetComponent<ItemDropTimer>().Initiate(15);
        var item = itemGold.GetComponent<ItemHealthPotion>();
        item.InitiateHealthPotion(tier);
        item.OnDrop();
    }

    /// <summary>
    /// Tier is clamped to 1–3 so that it casts to Tier1–Tier3 of ItemTier, never Null, which keeps
    /// consumables out of the random choice.
    /// </summary>
    void DropItem(Vector3 dropPos, int tier = 1) {
        tier = Mathf.Clamp(tier, 1, 3);
        var itemGold = ItemAtlas.instance.GetRandomItem((Item.ItemTier)tier);
        var drop = Instantiate(itemGold, dropPos, Quaternion.identity);
        var item = drop.GetComponent<Item>();
        item.OnDrop();
    }
}
