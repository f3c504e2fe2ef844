// The ItemAtlas: one prefab per Item class, with its price (goldValue), tier and bonuses.
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
    public static ItemAtlas AddItemAtlas()
    {
        // The atlas array comes straight from ItemPrefabs.All, one prefab per table row in table
        // order.
        ItemAtlas atlas = Build.Add<ItemAtlas>(Build.Obj("ItemAtlas"));
        atlas.atlas = ItemPrefabs.All();
        return atlas;
    }
}

file static class ItemPrefabs
{
    // Inspector data of each item prefab: its class (the tier is in the class), goldValue, then the bonus fields the class reads.
    static readonly (Func<GameObject, Item> add, int gold, string bonuses)[] Table =
    {
        (It<ItemBloodStone>, 3, "lifesteal=5 healthBonus=10"),
        (It<ItemBrassKnuckles>, 3, "criticalBonus=5"),
        (It<ItemBuckler>, 3, "blockBonus=5 armourBonus=3"),
        (It<ItemCatEars>, 3, "evasionBonus=10 moveSpeedBonus=5"),
        (It<ItemCleaver>, 3, "monsterDamageBonus=4"),
        (It<ItemEmuRing>, 3, "attackSpeedBonus=15"),
        (It<ItemJerkin>, 2, "armourBonus=6"),
        (It<ItemLuckyCat>, 3, "dropRateInc=10 healthBonus=10"),
        (It<ItemMonkRobe>, 3, "cooldownReduction=10 armourBonus=2"),
        (It<ItemPixieBoots>, 2, "moveSpeedBonus=5 armourBonus=1"),
        (It<ItemShortSword>, 3, "damageBonus=3"),
        (It<ItemSkullCap>, 3, "armourBonus=2 healthBonus=20"),
        (It<ItemBoneDagger>, 6, "criticalBonus=5 damageBonus=2"),
        (It<ItemCruelRing>, 6, "damageBonus=5"),
        (It<ItemGhostRing>, 6, "evasionBonus=10 moveSpeedBonus=5"),
        (It<ItemGladiator>, 6, "defenceBonus=8"),
        (It<ItemHasteAmulet>, 6, "attackSpeedBonus=15 moveSpeedBonus=10"),
        (It<ItemHuntingSpear>, 6, "piercingBonus=10 damageBonus=2"),
        (It<ItemKiteShield>, 7, "blockBonus=10 armourBonus=3 healthBonus=20"),
        (It<ItemOgreBelt>, 7, "armourBonus=3 healthBonus=30"),
        (It<ItemPegasusBoots>, 6, "moveSpeedBonus=10 attackSpeedBonus=10"),
        (It<ItemTrollTotem>, 7, "regenRate=2.5 healthBonus=20"),
        (It<ItemVampiricCloak>, 7, "lifesteal=10 evasionBonus=5"),
        (It<ItemWitchesHat>, 6, "cooldownRedution=15 armourBonus=2"),
        (It<ItemAngelHeart>, 10, "regenRate=4 healthBonus=40"),
        (It<ItemBarbarella>, 10, "damageBonus=4 criticalBonus=10"),
        (It<ItemBloodmourne>, 10, "bonusDamage=8"),
        (It<ItemGoldenChalice>, 12, "procChance=25 healthBonus=20"),
        (It<ItemHunger>, 10, "lifesteal=10 damageBonus=4"),
        (It<ItemHydraBlade>, 10, "attackSpeedBonus=25 damageBonus=4"),
        (It<ItemJuggernaut>, 10, "procChance=10 bonusDamage=4"),
        (It<ItemLicheMask>, 10, "procChance=10 rechargeBonus=15"),
        (It<ItemLionGuard>, 10, "armourBonus=10"),
        (It<ItemMagus>, 10, "cooldownReduction=20 armourBonus=4"),
        (It<ItemPhaseDagger>, 10, "damageBonus=5 piercingBonus=20"),
        (It<ItemStormHelm>, 12, "armourBonus=5 procChance=20"),
        (It<ItemSunStone>, 12, "procChance=15 damage=15"),
        (It<ItemGold>, 0, ""),
        (It<ItemHealthPotion>, 0, ""),
    };

    /// <summary>
    /// As a method group, It&lt;T&gt; fits Func&lt;GameObject, Item&gt;, so each table row can name
    /// the Item class to add without a switch.
    /// </summary>
    static Item It<T>(GameObject go) where T : Item, new()
    {
        return Build.Add<T>(go);
    }

    // Each root: the Item class with its table values, a trigger collider (pickup) and a sprite.
    public static GameObject[] All()
    {
        var prefabs = new List<GameObject>();
        foreach (var row in Table)
        {
            // Every prefab starts under the name "Item" and is renamed once its class is known.
            GameObject go = Build.Prefab("Item");
            Item item = row.add(go);
            // itemType is read right after the component is added, so the name is whatever
            // itemType the class gives itself.
            go.name = item.itemType.ToString();
            item.goldValue = row.gold;
            // Bonus text is split on spaces with empty entries dropped, so rows with no bonuses
            // set no fields.
            foreach (string pair in row.bonuses.Split(' ', StringSplitOptions.RemoveEmptyEntries))
            {
                // For "regenRate=2.5", kv is ["regenRate", "2.5"].
                string[] kv = pair.Split('=');
                // GetField finds only public fields by their exact name; a name with no such field
                // yields null, and the SetValue call then throws.
                FieldInfo field = item.GetType().GetField(kv[0]);
                // ChangeType converts the text to the field's type with the invariant culture, so
                // "2.5" reads as two and a half whatever the machine's locale; a value that does
                // not fit the type throws.
                field.SetValue(item, Convert.ChangeType(kv[1], field.FieldType, System.Globalization.CultureInfo.InvariantCulture));
            }
            // A trigger box for pickup and a blank sprite, added after the fields are set.
            go.AddComponent<BoxCollider2D>().isTrigger = true;
            go.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
            prefabs.Add(go);
        }
        return prefabs.ToArray();
    }
}
