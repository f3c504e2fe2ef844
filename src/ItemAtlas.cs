/*
 * Acts as a scene-wide lookup over an inspector-filled array of item prefabs, each expected to
 * carry an Item component whose itemType identifies it. The static instance is assigned in Awake,
 * so callers must not use it before that runs. Lookups scan the array linearly. The random pickers
 * can restrict to one tier, and when they do they also exclude consumables; the multi-pick methods
 * draw without repeats. GetRandomItemIds and GetItemsFromIds form a pair, turning picks into enum
 * integers and back into prefabs.
 */
using UnityEngine;
using System.Linq;

public class ItemAtlas : MonoBehaviour {
     
    public static ItemAtlas instance;

    public GameObject[] atlas;

	void Awake () {
        instance = this;
	}
	
    /// <summary>
    /// Returns the first prefab whose item type matches, or null when none does.
    /// </summary>
    public GameObject GetItemPrefab(ItemType iType) {
        for (int i = 0; i < atlas.Length; i++) {
            if (atlas[i].GetComponent<Item>().itemType == iType) {
                return atlas[i];
            }
        }
        return null;
    }

    /// <summary>
    /// The result keeps the order of the fixed list below; a type missing from the atlas leaves a
    /// null slot at that index.
    /// </summary>
    public GameObject[] GetStartingItems() {
        ItemType[] startingItems = new ItemType[] { ItemType.Jerkin, ItemType.PixieBoots, ItemType.CatEars, ItemType.Buckler, ItemType.LuckyCat, ItemType.Cleaver };
        GameObject[] startingItemsList = new GameObject[startingItems.Length];

        for (int i = 0; i < startingItems.Length; i++) {
            for (int j = 0; j < atlas.Length; j++) {
                var item = atlas[j].GetComponent<Item>();
                if (atlas[j].GetComponent<Item>().itemType == startingItems[i]) {
                    startingItemsList[i] = atlas[j];
                    break;
                }
            }
        }

        return startingItemsList;
    }

    /// <summary>
    /// With the default Null tier any prefab may be chosen, consumables included. With a real tier
    /// only non-consumable prefabs of that tier qualify, and null comes back if there are none.
    /// </summary>
    public GameObject GetRandomItem(Item.ItemTier itemTier = Item.ItemTier.Null) {
        var atlasList = new System.Collections.Generic.List<GameObject>();
        
        if (itemTier == Item.ItemTier.Null) {
            return atlas[Random.Range(0, atlas.Length)]; 
        }
        else {
            for (int i = 0; i < atlas.Length; i++) {
                var item = atlas[i].GetComponent<Item>();
                if (item.itemTier == itemTier && item.baseType != Item.BaseType.Consumable) {
                    atlasList.Add(atlas[i]);
                }
            }
            if (atlasList.Count > 0) {
                return atlasList[Random.Range(0, atlasList.Count)];
            }
            else return null;
        }
    }

    /// <summary>
    /// Each pass removes already chosen items from the candidates via Except, so the results are
    /// distinct. arraySize must not exceed the candidate count, because an empty list still yields
    /// index 0 and indexing it throws. Example: a 5-item pool and arraySize 3 give three different
    /// prefabs.
    /// </summary>
    public GameObject[] GetRandomItems(int arraySize, Item.ItemTier itemTier = Item.ItemTier.Null) {
        var atlasList = atlas.ToList().Select(x => x.GetComponent<Item>()).ToList();
        var itemsToReturn = new GameObject[arraySize];

        if (itemTier == Item.ItemTier.Null) {   
            var itemsReturnList = new System.Collections.Generic.List<Item>();
            for (int i = 0; i < arraySize; i++) {
                var itemsTest = atlasList.ToList().Except(itemsReturnList).ToList();
                var item = itemsTest[Random.Range(0, itemsTest.Count)];
                itemsReturnList.Add(item);
                itemsToReturn[i] = GetItemPrefab(item.itemType);
            }
        }
        else {
            var itemsReturnList = new System.Collections.Generic.List<Item>();
            for (int i = 0; i < arraySize; i++) {
                var itemsTest = atlasList.Where(x => x.itemTier == itemTier && x.baseType != Item.BaseType.Consumable).ToList().Except(itemsReturnList).ToList();
                var item = itemsTest[Random.Range(0, itemsTest.Count)];
                itemsReturnList.Add(item);
                itemsToReturn[i] = GetItemPrefab(item.itemType);
            }
        }
        return itemsToReturn;
    }

    /// <summary>
    /// Draws the same way as GetRandomItems, but stores each item's ItemType cast to int, in the
    /// form GetItemsFromIds reads back.
    /// </summary>
    public int[] GetRandomItemIds(int arraySize, Item.ItemTier itemTier = Item.ItemTier.Null) {
        var atlasList = atlas.ToList().Select(x => x.GetComponent<Item>()).ToList();
        var itemsToReturn = new int[arraySize];

        if (itemTier == Item.ItemTier.Null) {
            var itemsReturnList = new System.Collections.Generic.List<Item>();
            for (int i = 0; i < arraySize; i++) {
                var itemsTest = atlasList.ToList().Except(itemsReturnList).ToList();
                var item = itemsTest[Random.Range(0, itemsTest.Count)];
                itemsReturnList.Add(item);
                itemsToReturn[i] = (int)item.itemType;
            }
        }
        else {
            var itemsReturnList = new System.Collections.Generic.List<Item>();
            for (int i = 0; i < arraySize; i++) {
                var itemsTest = atlasList.Where(x => x.itemTier == itemTier && x.baseType != Item.BaseType.Consumable).ToList().Except(itemsReturnList).ToList();
                var item = itemsTest[Random.Range(0, itemsTest.Count)];
                itemsReturnList.Add(item);
                itemsToReturn[i] = (int)item.itemType;
            }
        }
        return itemsToReturn;
    }

    /// <summary>
    /// Ids with no matching prefab leave a null slot. The inner loop does not stop at a match, so
    /// if two prefabs share a type the later one is kept.
    /// </summary>
    public GameObject[] GetItemsFromIds(int[] itemIds) {
        var atlasList = atlas.ToList().Select(x => x.GetComponent<Item>()).ToList();
        var itemList = new GameObject[itemIds.Length];
        
        for (int i = 0; i < itemIds.Length; i++) {
            for (int j = 0; j < atlasList.Count; j++) {
                if ((int)atlasList[j].itemType == itemIds[i]) {
                    itemList[i] = atlasList[j].gameObject;
                }
            }
        }
        return itemList;
    }

    /// <summary>
    /// Returns the Item component on the first matching prefab rather than its GameObject, or null
    /// when none matches.
    /// </summary>
    public Item GetItem(ItemType _itemType) {
        var atlasList = atlas.ToList().Select(x => x.GetComponent<Item>()).ToList();
        for (int i = 0; i < atlasList.Count; i++) {
            if (atlasList[i].itemType == _itemType) {
                return atlasList[i];
            }
        }
        return null;
    }
}
