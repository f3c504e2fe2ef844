// The item controllers of game scenes (drops, notifications, the item roll) and the item prefabs' in-play parts.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Inspector data of the item parts.
    const int PotionTiers = 4;                      // ItemHealthPotion.potionTierSprites: tier 0..3 heals 0..30
    /// <summary>
    /// Damage the storm helm's bolt deals, assigned in AddInPlayParts.
    /// </summary>
    const int StormBoltDamage = 13, StormBoltSpread = 5;
    const float StormBoltLife = 2f;
    /// <summary>
    /// Size of each storm bolt's trigger box, 12 by 8.
    /// </summary>
    static readonly Vector2 StormBoltSize = new Vector2(12f, 8f);
    /// <summary>
    /// FireBallRadius is the fireball's trigger radius; speed and life go to its ProjectileAttack
    /// and SelfDestroy.
    /// </summary>
    const float FireBallRadius = 3f, FireBallSpeed = 90f, FireBallLife = 1.5f;
    const float ChaliceEffectLife = 1f;

    // ItemAtlas (with the items' in-play parts), ItemDropController, ItemNotificationController and ItemRollController.
    public static void AddItemParts()
    {
        // Builds the item atlas first, then gives every prefab in it its in-play parts, so the
        // drop controller below receives prefabs already carrying them.
        ItemAtlas atlas = AddItemAtlas();
        // Each prefab must carry an Item; items other than the four handled classes pass through
        // unchanged.
        foreach (GameObject prefab in atlas.atlas) AddInPlayParts(prefab.GetComponent<Item>());

        ItemDropController drops = Build.Add<ItemDropController>(Build.Obj("ItemDropController"));
        // Gold and health potions are the two prefabs the drop controller spawns directly, looked
        // up by ItemType.
        drops.itemGoldPrefab = atlas.GetItemPrefab(ItemType.Gold);
        drops.itemHealthPotionPrefab = atlas.GetItemPrefab(ItemType.HealthPotion);

        GameObject canvas = Canvas();
        ItemNotificationController notes = Build.Add<ItemNotificationController>(Build.Obj("ItemNotificationController"));
        // The notification controller's only data is its prefab.
        notes.itemNotificationPrefab = NotificationPrefab();

        GameObject rolls = Build.Obj("ItemRoll", canvas.transform);
        rolls.AddComponent<RectTransform>();
        ItemRollController roll = Build.Add<ItemRollController>(rolls);
        // Four roll panels; the four arrays are parallel, with index i describing panel i.
        roll.rollAnimator = new Animator[4];
        roll.rollItemIcon = new Image[4];
        roll.rollText = new Text[4];
        roll.winnerText = new GameObject[4];
        for (int i = 0; i < 4; i++)
        {
            GameObject panel = Build.Obj("Roll" + i, rolls.transform);
            panel.AddComponent<RectTransform>();
            roll.rollAnimator[i] = panel.AddComponent<Animator>();
            roll.rollItemIcon[i] = Build.Image("Icon", panel.transform);
            roll.rollText[i] = Build.Text("Roll", panel.transform);
            Build.Add<TextPulse>(roll.rollText[i].gameObject);
            // Both the roll text and the winner label pulse; the label starts hidden.
            roll.winnerText[i] = Build.Text("Winner", panel.transform, "Winner!").gameObject;
            Build.Add<TextPulse>(roll.winnerText[i]);
            roll.winnerText[i].SetActive(false);
        }
    }

    // The parts items name: the potion's despawn timer and tier sprites, StormHelm's bolt, SunStone's fireball, GoldenChalice's effect.
    static void AddInPlayParts(Item item)
    {
        // Only these four Item classes need extra parts; each branch uses its pattern variable to
        // reach that class's fields.
        if (item is ItemHealthPotion potion)
        {
            // The SpriteRenderer is the one ItemPrefabs.All already added to every item root.
            potion.spirteRenderer = potion.GetComponent<SpriteRenderer>();
            potion.potionTierSprites = new Sprite[PotionTiers];
            Blank.Fill(potion);
            // The drop timer flashes the potion's sprite and its new shadow child.
            ItemDropTimer timer = Build.Add<ItemDropTimer>(potion.gameObject);
            timer.flashSprite = potion.spirteRenderer;
            GameObject shadow = Build.Obj("Shadow", potion.transform);
            shadow.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
            timer.flashObjects = new[] { shadow };
        }
        else if (item is ItemStormHelm helm)
        {
            helm.damage = StormBoltDamage;
            // Bolts check for obstacles against Prefabs.ObstacleMask.
            helm.boltLayerMask = Prefabs.ObstacleMask;
            helm.boltPrefab = StormBolt();
        }
        else if (item is ItemSunStone sun)
        {
            sun.fireBallPrefab = FireBall();
        }
        else if (item is ItemGoldenChalice chalice)
        {
            chalice.chaliceEffect = Prefabs.Fx("ChaliceEffect", ChaliceEffectLife);
        }
    }

    // LightningParentAttack spreading StormBoltSpread steps of LightningChildAttack bolts; removed after StormBoltLife.
    static GameObject StormBolt()
    {
        // Each child bolt is a trigger box of StormBoltSize carrying LightningChildAttack; the
        // parent built next spawns them.
        GameObject bolt = ItemAttack("StormBolt");
        BoxCollider2D box = bolt.AddComponent<BoxCollider2D>();
        box.isTrigger = true;
        box.size = StormBoltSize;
        Build.Add<LightningChildAttack>(bolt);

        GameObject go = ItemAttack("StormLightning");
        LightningParentAttack lightning = Build.Add<LightningParentAttack>(go);
        lightning.attackType = AttackType.Shock;
        lightning.childAttackPrefab = bolt;
        lightning.obstacleMask = Prefabs.ObstacleMask;
        // The whole lightning object removes itself after StormBoltLife, 2.
        Build.Add<SelfDestroy>(go).timer = StormBoltLife;
        return go;
    }

    // A ProjectileAttack flying outward; SunStone initialises it without a destroy timer, so it removes itself.
    static GameObject FireBall()
    {
        GameObject go = ItemAttack("SunStoneFireBall");
        // The collider starts disabled and the rigidbody is kinematic, so the fireball registers
        // no trigger hits unless something enables the collider.
        CircleCollider2D col = go.AddComponent<CircleCollider2D>();
        col.isTrigger = true;
        col.radius = FireBallRadius;
        col.enabled = false;
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        ProjectileAttack fireBall = Build.Add<ProjectileAttack>(go);
        fireBall.attackType = AttackType.Fire;
        fireBall.projectileSpeed = FireBallSpeed;
        // SelfDestroy removes it after FireBallLife, 1.5.
        Build.Add<SelfDestroy>(go).timer = FireBallLife;
        return go;
    }

    /// <summary>
    /// Shared base of the item attacks: tag "Attack", Prefabs.AttackLayer and a blank sprite.
    /// </summary>
    static GameObject ItemAttack(string name)
    {
        GameObject go = Build.Prefab(name);
        go.tag = "Attack";
        go.layer = Prefabs.AttackLayer;
        go.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        return go;
    }

    // ItemNotification: the winner's portrait, the item's icon, name (in its tier's colour) and description.
    static GameObject NotificationPrefab()
    {
        GameObject go = Build.Prefab("ItemNotification");
        go.AddComponent<RectTransform>();
        ItemNotification note = Build.Add<ItemNotification>(go);
        note.panelImg = go.AddComponent<Image>();
        note.playerImg = Build.Image("Player", go.transform);
        note.itemImg = Build.Image("Item", go.transform);
        note.titleText = Build.Text("Title", go.transform);
        note.descText = Build.Text("Description", go.transform);
        // Four name colours, one per tier slot: white, green, blue and orange.
        note.itemColours = new[] { new Color(1f, 1f, 1f, 1f), Color.green, Color.blue, new Color(1f, 0.5f, 0f, 1f) };
        note.heroPortraits = new ItemNotification.HeroPortrait[4];
        // Four hero portrait sets, each with one blank sprite per HeroType.
        for (int i = 0; i < 4; i++)
        {
            note.heroPortraits[i] = new ItemNotification.HeroPortrait { heroSprites = new Sprite[Enum.GetValues(typeof(HeroType)).Length] };
            Blank.Fill(note.heroPortraits[i]);
        }
        // Blank.Fill runs on the notification itself after the portrait sets are filled.
        Blank.Fill(note);
        return go;
    }
}
