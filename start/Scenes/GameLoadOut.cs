// The "GameLoadOut" scene builder: four player slots (ids 0-3) with every panel PlayerInterfaceController names, their cursors and player cards, the shared experience screen, the atlases and the audio.
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public static partial class Scenes
{
    /// <summary>
    /// Builds the scene's shared services first, then one slot per player id. Each slot's card and
    /// experience panel are then gathered into the arrays that PlayerCardController and
    /// ExperienceInterface hold.
    /// </summary>
    static void BuildGameLoadOut()
    {
        // Started on its own (no run data), the scene is the gauntlet's load-out, as the menu's Gauntlet choice makes it.
        if (ApplicationData.CurrentGameData == null)
        {
            ApplicationData.CurrentGameData = new GameData();
            ApplicationData.CurrentGameData.CurrentGameMode = GameMode.ModeType.Gauntlet;
        }

        // AddPause also adds the scene's AudioSourceManager, so the fade, pause, interface audio
        // and camera (with CameraShake on it) all exist before any slot is made.
        AddFade();
        AddPause();
        AddInterfaceAudio();
        Build.Add<CameraShake>(AddCamera().gameObject);
        // Only the ability atlas is kept, because the hero and trainer panels of every slot need a
        // reference to it.
        AbilityAtlas abilities = AddAbilityAtlas();
        AddItemAtlas();
        AddExperienceAtlas();
        // One audio object serves all four slots; each dug-out panel wires its cursor's highlight
        // to this controller's PlayGUIMove.
        DugOutAudioController dugOutAudio = LoadOutParts.Audio();

        GameLoadOutController controller = Build.Add<GameLoadOutController>(Build.Obj("GameLoadOut"));
        PlayerCardController cards = Build.Add<PlayerCardController>(Build.Obj("PlayerCards"));
        GameObject experience = Build.Obj("Experience", Canvas().transform);
        ExperienceInterface experienceInterface = Build.Add<ExperienceInterface>(experience);

        // The three arrays are filled in step by player id, so index k in each belongs to slot k.
        controller.playerInterfaceControllers = new PlayerInterfaceController[4];
        cards.playerCards = new PlayerCardInterface[4];
        experienceInterface.playerInterfaces = new ExperiencePlayerInterface[4];
        for (int id = 0; id < 4; id++)
        {
            PlayerInterfaceController player = LoadOutParts.Slot(id, controller, abilities, experienceInterface, dugOutAudio);
            controller.playerInterfaceControllers[id] = player;
            // The same PlayerCardInterface object is held by both the slot and the card
            // controller.
            cards.playerCards[id] = player.playerCardInterface;
            // Slot places this panel under the shared Experience object, not under the slot's own
            // root. All four therefore sit side by side as P0 to P3 under Experience.
            experienceInterface.playerInterfaces[id] = player.experienceInterfaceObj.GetComponent<ExperiencePlayerInterface>();
        }
        // Hidden only after all four slots have added their experience panels as its children.
        experience.SetActive(false);
        AddNetworkedLoadOut(controller);
    }
}

/// <summary>
/// File-scoped helper, visible only inside this file, that builds every GameObject and component of
/// one player slot. Its private helpers make the hidden panels, cursor columns and placeholder
/// arrays.
/// </summary>
file static class LoadOutParts
{
    /// <summary>
    /// Indexed alongside TeamDescriptions. Every slot's TeamSelectInterface is given these same two
    /// array objects, not copies.
    /// </summary>
    static readonly string[] TeamNames = { "DRAGON", "GRIFFON", "UNICORN", "VIPER" };
    static readonly string[] TeamDescriptions = { "Fire and fury.", "Swift and proud.", "Pure of heart.", "Cunning and cruel." };

    /// <summary>
    /// Puts every load-out audio component on one GameObject and returns the DugOutAudioController
    /// added last. The music component gets its own AudioSource on that object.
    /// </summary>
    public static DugOutAudioController Audio()
    {
        GameObject go = Build.Obj("LoadOutAudio");
        Build.Add<ShopAudio>(go);
        Build.Add<TrainerAudio>(go);
        Build.Add<HeroReadyAudio>(go);
        Build.Add<ExperienceAudio>(go);
        DungeonMasterLoadOut voice = Build.Add<DungeonMasterLoadOut>(go);
        // One blank clip for each value Enum.GetValues returns for VoiceType, so adding a voice
        // type grows the array with it.
        voice.dugeonMasterLoadOutClips = Clips(System.Enum.GetValues(typeof(DungeonMasterLoadOut.VoiceType)).Length);
        GameLoadOutMusic music = Build.Add<GameLoadOutMusic>(go);
        music.musicAudioSource = go.AddComponent<AudioSource>();
        return Build.Add<DugOutAudioController>(go);
    }

    /// <summary>
    /// Makes the slot root under the canvas and fills every panel field of its
    /// PlayerInterfaceController. Card must come before Hero, because Hero reads
    /// player.playerCardInterface. A Hero panel built first would get null.
    /// </summary>
    public static PlayerInterfaceController Slot(int id, GameLoadOutController controller, AbilityAtlas abilities, ExperienceInterface experience, DugOutAudioController dugOutAudio)
    {
        GameObject root = Build.Obj("P" + id, Scenes.Canvas().transform);
        root.AddComponent<RectTransform>();
        // Slots are spaced 100 apart: id 0 sits at x = -150 and id 3 at x = 150.
        root.transform.localPosition = new Vector3(-150 + 100 * id, 0, 0);
        PlayerInterfaceController player = Build.Add<PlayerInterfaceController>(root);
        player.playerId = id;
        player.gameLoadOutController = controller;
        Transform t = root.transform;

        player.playerCardInterface = Card(t);
        player.joinInterfaceObj = Join(id, t, player);
        player.totemInterfaceObj = Totem(t);
        player.teamInterfaceObj = TeamSelect(id, t, player);
        player.heroInterfaceObj = Hero(id, t, player, controller, abilities);
        // The experience panel is parented to the shared ExperienceInterface, not to t.
        player.experienceInterfaceObj = Experience(id, experience);
        player.dugoutCountdownInterfaceObj = Countdown(t);
        player.dugoutInterfaceObj = DugOut(id, t, player, dugOutAudio);
        player.trainerInterfaceObj = Trainer(id, t, player, abilities);
        player.shopInterfaceObj = Shop(id, t, player);
        player.inventoryObj = Inventory(id, t);
        player.readyInterfaceObj = Ready(id, t, player);
        player.gameOverInterfaceObj = GameOver(id, t, player);
        return player;
    }

    static GameObject Join(int id, Transform parent, PlayerInterfaceController player)
    {
        GameObject panel = Panel("Join", parent);
        JoinInterface join = Build.Add<JoinInterface>(panel);
        join.playerInterface = player;
        join.playerId = id;
        // The prompt is a child of the hidden panel, so it shows only once the panel is activated.
        Build.Text("Prompt", panel.transform, "PRESS A TO JOIN");
        return panel;
    }

    static GameObject Totem(Transform parent)
    {
        GameObject panel = Panel("Totem", parent);
        // The Animator goes on the panel before TotemInterface, so it is already there when the
        // interface component is added.
        panel.AddComponent<Animator>();
        TotemInterface totem = Build.Add<TotemInterface>(panel);
        totem.totem = Build.Image("Totem", panel.transform);
        totem.gamerTag = Build.Text("Tag", panel.transform);
        totem.gamerTagObject = totem.gamerTag.gameObject;
        totem.pickCoin = Build.Image("Coin", panel.transform);
        // The coin image starts hidden, though the panel itself is hidden as well.
        totem.pickCoin.gameObject.SetActive(false);
        return panel;
    }

    static GameObject TeamSelect(int id, Transform parent, PlayerInterfaceController player)
    {
        GameObject panel = Panel("Team", parent);
        TeamSelectInterface team = Build.Add<TeamSelectInterface>(panel);
        team.playerInterface = player;
        team.playerId = id;
        team.teamNames = TeamNames;
        team.teamDescriptions = TeamDescriptions;
        team.spriteImage = Build.Image("Banner", panel.transform);
        team.teamNameText = Build.Text("Name", panel.transform);
        team.teamDescriptionText = Build.Text("Description", panel.transform);
        team.leftArrowImage = Build.Image("Left", panel.transform);
        team.rightArrowImage = Build.Image("Right", panel.transform);
        return panel;
    }

    static GameObject Hero(int id, Transform parent, PlayerInterfaceController player, GameLoadOutController controller, AbilityAtlas abilities)
    {
        GameObject panel = Panel("Hero", parent);
        HeroInterface hero = Build.Add<HeroInterface>(panel);
        hero.gameLoadOutController = controller;
        hero.playerInterfaceController = player;
        hero.abilityAtlas = abilities;
        hero.playerId = id;
        hero.playerCard = player.playerCardInterface;
        hero.heroNameText = Build.Text("Name", panel.transform);
        hero.abilityNameTexts = new Text[4];
        hero.abilityDescriptionTexts = new Text[4];
        hero.abilityImages = new Image[4];
        // Four ability rows, Ability0 to Ability3, each with its own name, description and icon,
        // held at the same index k in the three arrays.
        for (int k = 0; k < 4; k++)
        {
            Transform ability = Build.Obj("Ability" + k, panel.transform).transform;
            hero.abilityNameTexts[k] = Build.Text("Name", ability);
            hero.abilityDescriptionTexts[k] = Build.Text("Description", ability);
            hero.abilityImages[k] = Build.Image("Icon", ability);
        }
        hero.takenOverlayObj = Build.Text("Taken", panel.transform, "TAKEN").gameObject;
        // The TAKEN overlay is built visible and hidden right away.
        hero.takenOverlayObj.SetActive(false);
        hero.leftArrowImage = Build.Image("Left", panel.transform);
        hero.rightArrowImage = Build.Image("Right", panel.transform);
        hero.countDownText = Build.Text("Timer", panel.transform);
        hero.heroPortraitImage = Build.Image("Portrait", panel.transform);
        return panel;
    }

    static GameObject Experience(int id, ExperienceInterface experience)
    {
        GameObject panel = Panel("P" + id, experience.transform);
        ExperiencePlayerInterface xp = Build.Add<ExperiencePlayerInterface>(panel);
        xp.playerId = id;
        xp.experienceInterface = experience;
        xp.tokenInterfaceObjs = new GameObject[8];
        for (int k = 0; k < xp.tokenInterfaceObjs.Length; k++)
        {
            GameObject go = Panel("Token" + k, panel.transform);
            XpInterfaceToken token = Build.Add<XpInterfaceToken>(go);
            token.tokenIconImage = Build.Image("Icon", go.transform);
            token.tokenTitleText = Build.Text("Title", go.transform);
            token.tokenXpAmountText = Build.Text("Xp", go.transform);
            token.tokenQuantityText = Build.Text("Count", go.transform);
            xp.tokenInterfaceObjs[k] = go;
        }
        xp.levelBarObj = Panel("LevelBar", panel.transform);
        ExperienceLevelBar bar = Build.Add<ExperienceLevelBar>(xp.levelBarObj);
        bar.fillImage = Build.Image("Fill", xp.levelBarObj.transform);
        bar.levelText = Build.Text("Level", xp.levelBarObj.transform);
        bar.experienceText = Build.Text("Points", xp.levelBarObj.transform);
        xp.canContinueObj = Build.Text("Continue", panel.transform, "PRESS A TO CONTINUE").gameObject;
        xp.canContinueObj.SetActive(false);
        return panel;
    }

    static GameObject Countdown(Transform parent)
    {
        GameObject panel = Panel("Countdown", parent);
        Build.Add<DugOutCountdownInterface>(panel).countDownText = Build.Text("Time", panel.transform);
        return panel;
    }

    static GameObject DugOut(int id, Transform parent, PlayerInterfaceController player, DugOutAudioController audio)
    {
        GameObject panel = Panel("DugOut", parent);
        DugOutInterface dugOut = Build.Add<DugOutInterface>(panel);
        dugOut.playerInterfaceController = player;
        // Four items stacked TRAINER, SHOP, INVENTORY, READY. Highlighting any of them plays the
        // GUI move sound, A calls the matching select on the player controller, and B always calls
        // dugOut.Back.
        dugOut.cursor = Cursor(id, panel.transform,
            Item(panel.transform, "TRAINER", audio.PlayGUIMove, player.DugOutTrainerSelect, dugOut.Back),
            Item(panel.transform, "SHOP", audio.PlayGUIMove, player.DugOutShopSelect, dugOut.Back),
            Item(panel.transform, "INVENTORY", audio.PlayGUIMove, player.DugOutInventorySelect, dugOut.Back),
            Item(panel.transform, "READY", audio.PlayGUIMove, player.DugOutReadySelect, dugOut.Back));
        return panel;
    }

    static GameObject Trainer(int id, Transform parent, PlayerInterfaceController player, AbilityAtlas abilities)
    {
        GameObject panel = Panel("Trainer", parent);
        TrainerInterface trainer = Build.Add<TrainerInterface>(panel);
        trainer.playerInterfaceController = player;
        trainer.abilityAtlas = abilities;
        trainer.textColour = Colours(4);
        trainer.abilityNameText = Build.Text("Name", panel.transform);
        trainer.abilityDescriptionText = Build.Text("Description", panel.transform);
        trainer.skillPointText = Build.Text("Points", panel.transform);
        trainer.abilityImages = new Image[4];
        trainer.gaugeRootObj = Build.Obj("Gauge", panel.transform);
        trainer.gaugeRankObjs = new GameObject[4];
        // With one closing item the array has five entries. Items 0 to 3 are the abilities; index
        // 4 stays null until the BACK item is assigned below.
        CursorInterfaceItem[] items = IconItems(panel.transform, trainer.abilityImages, 1, ability =>
        {
            // Each call gets its own ability value, so item 2 makes Rank3 and its lambdas call
            // HighlightAbility(2) and SpendAbilityPoint(2).
            trainer.gaugeRankObjs[ability] = Build.Text("Rank" + (ability + 1), trainer.gaugeRootObj.transform, "+").gameObject;
            return Item(panel.transform, null, () => trainer.HighlightAbility(ability), () => trainer.SpendAbilityPoint(ability), trainer.Back);
        });
        // Filled before Cursor runs, because Cursor reads every entry to set positions and
        // neighbours.
        items[4] = Item(panel.transform, "BACK", trainer.ExitHighLight, trainer.Back, trainer.Back);
        trainer.cursor = Cursor(id, panel.transform, items);
        return panel;
    }

    static GameObject Shop(int id, Transform parent, PlayerInterfaceController player)
    {
        GameObject panel = Panel("Shop", parent);
        ShopInterface shop = Build.Add<ShopInterface>(panel);
        shop.playerInterfaceController = player;
        shop.textColour = Colours(8);
        shop.goldColour = Colours(2);
        shop.itemTitleText = Build.Text("Title", panel.transform);
        shop.itemDescText = Build.Text("Description", panel.transform);
        shop.itemPriceText = Build.Text("Price", panel.transform);
        shop.itemSlotImages = new Image[6];
        // Six slot icons named Slot0 to Slot5 plus two closing entries give eight items. A on slot
        // k calls BuyItem(k) and highlighting it calls SetItemInterface(k).
        CursorInterfaceItem[] items = IconItems(panel.transform, shop.itemSlotImages, 2,
            slot => Item(panel.transform, null, () => shop.SetItemInterface(slot), () => shop.BuyItem(slot), shop.Back), "Slot");
        // Indexes 6 and 7 are exactly the two closing entries IconItems left empty.
        items[6] = Item(panel.transform, "BRIBE", shop.BribeHighlight, shop.Bribe, shop.Back);
        items[7] = Item(panel.transform, "EXIT", shop.ExitHighlight, shop.Back, shop.Back);
        shop.cursor = Cursor(id, panel.transform, items);
        return panel;
    }

    static GameObject Inventory(int id, Transform parent)
    {
        GameObject panel = Panel("Inventory", parent);
        InventoryController inventory = Build.Add<InventoryController>(panel);
        inventory.colours = Colours(8);
        inventory.exitColours = Colours(2);
        inventory.titleText = Build.Text("Title", panel.transform);
        inventory.descText = Build.Text("Description", panel.transform);
        inventory.goldText = Build.Text("Price", panel.transform);
        inventory.iconImages = new Image[8];
        // Eight icons plus one closing entry give nine items. On an icon, both A and B only call
        // InterfaceBack; highlighting icon k calls CursorHighlight(k).
        CursorInterfaceItem[] items = IconItems(panel.transform, inventory.iconImages, 1,
            icon => Item(panel.transform, null, () => inventory.CursorHighlight(icon), inventory.InterfaceBack, inventory.InterfaceBack));
        items[8] = Item(panel.transform, "EXIT", inventory.ExitHighlight, inventory.InterfaceBack, inventory.InterfaceBack);
        inventory.cursor = Cursor(id, panel.transform, items);
        return panel;
    }

    static GameObject Ready(int id, Transform parent, PlayerInterfaceController player)
    {
        GameObject panel = Panel("Ready", parent);
        ReadyInterface ready = Build.Add<ReadyInterface>(panel);
        ready.playerInterface = player;
        ready.playerId = id;
        ready.readyText = Build.Text("Status", panel.transform);
        return panel;
    }

    static GameObject GameOver(int id, Transform parent, PlayerInterfaceController player)
    {
        GameObject panel = Panel("GameOver", parent);
        GameOverInterface gameOver = Build.Add<GameOverInterface>(panel);
        gameOver.playerInterface = player;
        gameOver.playerId = id;
        // 12 + 4 * 8 = 44 blank portrait sprites.
        gameOver.portraitSprites = Sprites(12 + 4 * 8);
        gameOver.portraitImage = Build.Image("Portrait", panel.transform);
        gameOver.headerText = Build.Text("Header", panel.transform);
        gameOver.heroText = Build.Text("Hero", panel.transform);
        gameOver.infoText = Build.Text("Info", panel.transform);
        return panel;
    }

    static PlayerCardInterface Card(Transform parent)
    {
        GameObject go = Build.Obj("Card", parent);
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        PlayerCardInterface card = Build.Add<PlayerCardInterface>(go);
        Transform t = go.transform;
        card.cardFrameImage = Build.Image("Frame", t);
        Image portrait = Build.Image("Portrait", t);
        // 8 * 4 * 6 = 192 blank sprites for the portrait's PortraitAnimate.
        Build.Add<PortraitAnimate>(portrait.gameObject).portraitSprites = Sprites(8 * 4 * 6);
        card.playerLevelText = Scenes.PulseText("Level", t);
        card.heroNameText = Build.Text("Hero", t);
        card.healthText = Scenes.PulseText("Health", t);
        card.damageText = Scenes.PulseText("Damage", t);
        card.armourText = Scenes.PulseText("Armour", t);
        card.moveSpeedText = Scenes.PulseText("Speed", t);
        card.goldText = Scenes.PulseText("Gold", t);
        card.passiveAbilityImage = Build.Image("Passive", t);
        card.ability1Image = Build.Image("Ability1", t);
        card.ability2Image = Build.Image("Ability2", t);
        card.ability3Image = Build.Image("Ability3", t);
        card.passiveAbilityRankObjs = Ranks("PassiveRank", t);
        card.ability1RankObjs = Ranks("Ability1Rank", t);
        card.ability2RankObjs = Ranks("Ability2Rank", t);
        card.ability3RankObjs = Ranks("Ability3Rank", t);
        card.abilityOverlayObjs = new GameObject[4];
        card.abilityOverlayText = new Text[4];
        for (int k = 0; k < 4; k++)
        {
            card.abilityOverlayObjs[k] = Build.Image("Overlay" + k, t).gameObject;
            // Each overlay image has its own Time text as a child, at the same index k as the
            // overlay.
            card.abilityOverlayText[k] = Build.Text("Time", card.abilityOverlayObjs[k].transform);
        }
        GameObject dead = Build.Obj("DeadTimer", t);
        card.deadCDOverlay = Build.Add<CoolDownOverlay>(dead);
        card.deadCDOverlay.cooldownText = Build.Text("Time", dead.transform);
        // The dead-timer object and the dead overlay are both built and then hidden straight away.
        dead.SetActive(false);
        card.deadOverlayObj = Build.Image("Dead", t).gameObject;
        card.deadOverlayObj.SetActive(false);
        return card;
    }

    static GameObject[] Ranks(string name, Transform parent)
    {
        var ranks = new GameObject[4];
        // Names run from 1, so "PassiveRank" gives PassiveRank1 to PassiveRank4.
        for (int k = 0; k < 4; k++) ranks[k] = Build.Image(name + (k + 1), parent).gameObject;
        return ranks;
    }

    // A column of cursor items (first item on top, North/South neighbours) and the player's cursor over it.
    static InterfaceCursor Cursor(int id, Transform panel, params CursorInterfaceItem[] items)
    {
        // Reuses the panel's InterfacePlayerId when the lookup finds one and adds one otherwise,
        // then sets it to this slot's id.
        InterfacePlayerId owner = panel.GetComponent<InterfacePlayerId>() ?? Build.Add<InterfacePlayerId>(panel.gameObject);
        owner.playerId = id;
        for (int k = 0; k < items.Length; k++)
        {
            // Items are placed 10 units apart going down: item 0 at y = 0 and item 2 at y = -20.
            // Every entry must be non-null by now.
            items[k].transform.localPosition = new Vector3(0, -10 * k, 0);
            if (k > 0) items[k].neighbourNorth = items[k - 1];
            // The column does not wrap: the first item has no north neighbour and the last has no
            // south neighbour.
            if (k < items.Length - 1) items[k].neighbourSouth = items[k + 1];
        }
        Image image = Build.Image("Cursor", panel);
        InterfaceCursor cursor = Build.Add<InterfaceCursor>(image.gameObject);
        cursor.img = image;
        cursor.interfacePlayerId = owner;
        // Item 0 is both the first item and the one selected on enable. Every caller passes at
        // least four items, so items[0] always exists.
        cursor.onEnableInterfaceItem = items[0];
        cursor.firstInterfaceItem = items[0];
        return cursor;
    }

    // One cursor item per icon (each icon made before its item), with room after them for closing items.
    static CursorInterfaceItem[] IconItems(Transform panel, Image[] icons, int closingItems, System.Func<int, CursorInterfaceItem> item, string iconName = "Icon")
    {
        // Only the first icons.Length entries are filled here; the closingItems entries after them
        // stay null for the caller to assign.
        var items = new CursorInterfaceItem[icons.Length + closingItems];
        for (int k = 0; k < icons.Length; k++)
        {
            // Writes into the caller's array, so the panel component's image field is filled by
            // this call.
            icons[k] = Build.Image(iconName + k, panel);
            items[k] = item(k);
        }
        return items;
    }

    static CursorInterfaceItem Item(Transform panel, string label, UnityAction highlight, UnityAction a, UnityAction b)
    {
        // A labelled item is a Text named and worded by the label; an unlabelled one is a plain
        // object named "Item".
        GameObject go = label != null ? Build.Text(label, panel, label).gameObject : Build.Obj("Item", panel);
        CursorInterfaceItem item = Build.Add<CursorInterfaceItem>(go);
        item.OnHighlight = Build.Event(highlight);
        // Default, X and Y get new empty UnityEvents, so invoking them does nothing.
        item.OnDefault = new UnityEvent();
        item.OnAButtonSelect = Build.Event(a);
        item.OnXButtonSelect = new UnityEvent();
        item.OnYButtonSelect = new UnityEvent();
        item.OnBButtonSelect = Build.Event(b);
        return item;
    }

    static GameObject Panel(string name, Transform parent)
    {
        GameObject go = Build.Obj(name, parent);
        go.AddComponent<RectTransform>();
        // Deactivated before it is returned, so every panel, token and level bar starts hidden
        // until something activates it.
        go.SetActive(false);
        return go;
    }

    static Sprite[] Sprites(int count)
    {
        var sprites = new Sprite[count];
        // Each entry gets its own Blank.Sprite() call; only the count matters to callers.
        for (int k = 0; k < count; k++) sprites[k] = Blank.Sprite();
        return sprites;
    }

    static AudioClip[] Clips(int count)
    {
        var clips = new AudioClip[count];
        for (int k = 0; k < count; k++) clips[k] = Blank.Clip();
        return clips;
    }

    static Color[] Colours(int count)
    {
        var colours = new Color[count];
        // Every entry is opaque white.
        for (int k = 0; k < count; k++) colours[k] = new Color(1f, 1f, 1f, 1f);
        return colours;
    }
}
