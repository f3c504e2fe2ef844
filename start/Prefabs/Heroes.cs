// The player prefab and the parts every game scene that spawns heroes needs.
using System;
using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
    // Effects, spawn, combat text, feed, cards, camera shake, canvas parts and the camera.
    public static void AddHeroParts()
    {
        // The main game canvas; the manager, tag and panel parents, the feed and the player cards
        // below all hang under it.
        GameObject canvas = Canvas();
        Build.Add<CanvasMain>(canvas);
        // GameCanvasManager receives two empty child transforms: one parent for player tags and
        // one for open panels.
        GameCanvasManager canvasManager = Build.Add<GameCanvasManager>(Build.Obj("GameCanvasManager", canvas.transform));
        canvasManager.playerTagParent = Build.Obj("PlayerTags", canvas.transform).transform;
        canvasManager.openPanelParent = Build.Obj("OpenPanels", canvas.transform).transform;

        Camera camera = AddCamera();
        // CameraShake sits on the camera's own object, next to the camera component that AddCamera
        // returns.
        Build.Add<CameraShake>(camera.gameObject);

        GameCharacterEffectAtlas effects = Build.Add<GameCharacterEffectAtlas>(Build.Obj("GameCharacterEffectAtlas"));
        // Both blood splat variants share the BloodLife timer of 2, while the pool lingers with
        // BloodPoolLife of 10.
        effects.bloodSplatPrefabs = new[] { Prefabs.Fx("BloodSplat0", Prefabs.BloodLife), Prefabs.Fx("BloodSplat1", Prefabs.BloodLife) };
        effects.bloodPoolPrefab = Prefabs.Fx("BloodPool", Prefabs.BloodPoolLife);
        effects.healEffect = Prefabs.Fx("HealEffect");
        // effectPrefabs is sized by the number of AttackEffectType values and indexed by each
        // value's int, so the enum must run from 0 without gaps for every slot to be filled; names
        // are the value name plus "Effect", and Shock is the only type passed 1f.
        AttackEffectType[] types = (AttackEffectType[])Enum.GetValues(typeof(AttackEffectType));
        effects.effectPrefabs = new GameObject[types.Length];
        foreach (AttackEffectType type in types)
            effects.effectPrefabs[(int)type] = Prefabs.Fx(type + "Effect", type == AttackEffectType.Shock ? 1f : 0f);

        PlayerSpawnController spawn = Build.Add<PlayerSpawnController>(Build.Obj("PlayerSpawnController"));
        // One spawn effect per team, named "SpawnEffect" plus the Team name of indices 0 to 3.
        spawn.playerSpawnEffect = new GameObject[4];
        for (int i = 0; i < 4; i++) spawn.playerSpawnEffect[i] = Prefabs.Fx("SpawnEffect" + (Team)i);

        AddCombatText();

        ActivityFeedController feed = Build.Add<ActivityFeedController>(Build.Obj("ActivityFeed", canvas.transform));
        // The feed panel prefab gets its RectTransform before its text is added, and uses the same
        // team colours as the combat text.
        feed.feedPanelPrefab = Build.Prefab("FeedPanel");
        feed.feedPanelPrefab.AddComponent<RectTransform>();
        ActivityFeedPanel panel = Build.Add<ActivityFeedPanel>(feed.feedPanelPrefab);
        panel.feedText = Build.Text("Text", feed.feedPanelPrefab.transform);
        panel.teamColours = Prefabs.TeamColours();

        PlayerCardController cards = Build.Add<PlayerCardController>(Build.Obj("PlayerCards", canvas.transform));
        // Four player cards, built hidden and indexed 0 to 3 under the controller's transform.
        cards.playerCards = new PlayerCardInterface[4];
        for (int i = 0; i < 4; i++) cards.playerCards[i] = PlayerCard(i, cards.transform);
    }

    /// <summary>
    /// Builds one hidden player card: frame, animated portrait, ability icons, pulsing stat texts,
    /// rank pips, per-ability cooldown overlays and the respawn and dead overlays.
    /// </summary>
    static PlayerCardInterface PlayerCard(int index, Transform parent)
    {
        GameObject go = Build.Obj("PlayerCard" + index, parent);
        go.AddComponent<RectTransform>();
        go.AddComponent<Animator>();
        PlayerCardInterface card = Build.Add<PlayerCardInterface>(go);
        card.cardFrameImage = Build.Image("Frame", go.transform);
        PortraitAnimate portrait = Build.Add<PortraitAnimate>(Build.Image("Portrait", go.transform).gameObject);
        // The portrait has 8 * 4 * 6 = 192 sprite slots, all filled with blanks by Blank.Fill.
        portrait.portraitSprites = new Sprite[8 * 4 * 6];
        Blank.Fill(portrait);
        card.passiveAbilityImage = Build.Image("Passive", go.transform);
        card.ability1Image = Build.Image("Ability1", go.transform);
        card.ability2Image = Build.Image("Ability2", go.transform);
        card.ability3Image = Build.Image("Ability3", go.transform);
        card.playerLevelText = PulseText("Level", go.transform);
        card.heroNameText = PulseText("Hero", go.transform);
        card.healthText = PulseText("Health", go.transform);
        card.damageText = PulseText("Damage", go.transform);
        card.armourText = PulseText("Armour", go.transform);
        card.moveSpeedText = PulseText("MoveSpeed", go.transform);
        card.goldText = PulseText("Gold", go.transform);
        card.passiveAbilityRankObjs = Ranks("PassiveRank", go.transform);
        card.ability1RankObjs = Ranks("Ability1Rank", go.transform);
        card.ability2RankObjs = Ranks("Ability2Rank", go.transform);
        card.ability3RankObjs = Ranks("Ability3Rank", go.transform);
        // Four overlays, each an image with its own cooldown text child; the two arrays share
        // index i.
        card.abilityOverlayObjs = new GameObject[4];
        card.abilityOverlayText = new Text[4];
        for (int i = 0; i < 4; i++)
        {
            card.abilityOverlayObjs[i] = Build.Image("Overlay" + i, go.transform).gameObject;
            card.abilityOverlayText[i] = Build.Text("Cooldown", card.abilityOverlayObjs[i].transform);
        }
        card.deadCDOverlay = Build.Add<CoolDownOverlay>(Build.Image("Respawn", go.transform).gameObject);
        card.deadCDOverlay.cooldownText = Build.Text("Time", card.deadCDOverlay.transform);
        // The respawn countdown, the dead label and finally the whole card start inactive, so none
        // of them shows until other code activates it.
        card.deadCDOverlay.gameObject.SetActive(false);
        card.deadOverlayObj = Build.Text("Dead", go.transform, "Dead").gameObject;
        card.deadOverlayObj.SetActive(false);
        go.SetActive(false);
        return card;
    }

    /// <summary>
    /// A Text that also carries TextPulse; every stat line on the card is built this way.
    /// </summary>
    internal static Text PulseText(string name, Transform parent)
    {
        Text text = Build.Text(name, parent);
        Build.Add<TextPulse>(text.gameObject);
        return text;
    }

    static GameObject[] Ranks(string name, Transform parent)
    {
        // One rank image per possible rank; with MaxAbilityRank 4, a call with "Ability1Rank"
        // makes Ability1Rank0 to Ability1Rank3.
        var ranks = new GameObject[Prefabs.MaxAbilityRank];
        for (int i = 0; i < ranks.Length; i++) ranks[i] = Build.Image(name + i, parent).gameObject;
        return ranks;
    }
}

public static partial class Prefabs
{
    // Inspector data of the hero parts.
    public const float HeroRadius = 6f, BloodLife = 2f, BloodPoolLife = 10f;
    /// <summary>
    /// Text sizes 14, 20 and 28 become CombatTextController's regular, large and giant sizes.
    /// </summary>
    public const int TextRegular = 14, TextLarge = 20, TextGiant = 28, MaxAbilityRank = 4;
    /// <summary>
    /// Number of teams; it is also the number of regular animation prefabs each hero gets and a
    /// factor of the spawn arrow's sprite count.
    /// </summary>
    const int TeamCount = 4;

    // Dragon, Griffon, Unicorn, Viper.
    public static Color[] TeamColours()
    {
        // One colour per team index 0 to 3, in the order the comment above names them; each call
        // returns a new array, so the feed, the combat text and each player tag get separate
        // copies.
        return new[] { Color.red, Color.blue, new Color(1f, 1f, 1f, 1f), Color.green };
    }

    // GameCharacterAtlas.playerPrefab: one prefab, the hero type applied at run time.
    public static GameObject Player()
    {
        // Tagged "Player" on layer 18, which is one of the layers MonsterSight lets monsters see.
        GameObject go = Build.Prefab("Player");
        go.tag = "Player";
        go.layer = 18;
        PlayerHero hero = Build.Add<PlayerHero>(go);
        hero.CharacterType = GameCharacter.GameCharacterType.Player;
        Build.Add<PlayerController>(go);
        go.AddComponent<Rigidbody2D>();
        // The collider radius is HeroRadius, 6.
        go.AddComponent<CircleCollider2D>().radius = HeroRadius;
        CharacterTransforms(hero);
        hero.smoulderingCorpseObject = Fx("SmoulderingCorpse", 0f);
        hero.playerTagPrefab = PlayerTag();
        // The ability atlas is built as a child of the player prefab.
        Scenes.AddAbilityAtlas(go.transform);
        Build.Obj("Light", go.transform).AddComponent<Light>();

        PlayerCharacterAnimator anim = Build.Add<PlayerCharacterAnimator>(Build.Obj("CharacterAnimator", go.transform));
        anim.bodyRenderer = Renderer("Body", anim.transform);
        anim.armRenderer = Renderer("Arm", anim.transform);
        anim.glowRenderer = Renderer("Glow", anim.transform);
        anim.shadowRenderer = Renderer("Shadow", anim.transform);
        anim.bodyDynamicSprite = Build.Add<DynamicSprite>(anim.bodyRenderer.gameObject);
        anim.armDynamicSprite = Build.Add<DynamicSprite>(anim.armRenderer.gameObject);
        // The arm renderer's DynamicSprite differs from the body's only by layerMod 1.
        anim.armDynamicSprite.layerMod = 1;
        // Every hero gets TeamCount (4) animation prefabs, one per team.
        anim.albertAnimationsPrefab = HeroAnimations(HeroType.Albert, TeamCount);
        anim.cosmosAnimationsPrefab = HeroAnimations(HeroType.Cosmos, TeamCount);
        anim.drakeAnimationsPrefab = HeroAnimations(HeroType.Drake, TeamCount);
        // Freya alone gets a fifth prefab, her bear form, which HeroAnimations names with "Bear"
        // in place of a team.
        anim.freyaAnimationsPrefab = HeroAnimations(HeroType.Freya, TeamCount + 1);
        anim.gasketAnimationsPrefab = HeroAnimations(HeroType.Gasket, TeamCount);
        anim.lunaAnimationsPrefab = HeroAnimations(HeroType.Luna, TeamCount);
        anim.reginaldAnimationsPrefab = HeroAnimations(HeroType.Reginald, TeamCount);
        anim.helgaAnimationsPrefab = HeroAnimations(HeroType.Helga, TeamCount);

        PlayerCharacterAudio audio = Build.Add<PlayerCharacterAudio>(Build.Obj("CharacterAudio", go.transform));
        // chracterAudioPrefab is indexed by each HeroType's int value, which needs the enum to
        // count up from 0 without gaps.
        HeroType[] heroes = (HeroType[])Enum.GetValues(typeof(HeroType));
        audio.chracterAudioPrefab = new GameObject[heroes.Length];
        foreach (HeroType h in heroes) audio.chracterAudioPrefab[(int)h] = CharacterAudio(h + "Audio", h);
        // The bear form has its own audio prefab, still tagged with HeroType.Freya.
        audio.freyaBearCharacterAudioPrefab = CharacterAudio("FreyaBearAudio", HeroType.Freya);
        return go;
    }

    static SpriteRenderer Renderer(string name, Transform parent)
    {
        SpriteRenderer r = Build.Obj(name, parent).AddComponent<SpriteRenderer>();
        r.sprite = Blank.Sprite();
        return r;
    }

    // One GameCharacterAnimator prefab per team (Freya's fifth is her bear form).
    static GameObject[] HeroAnimations(HeroType hero, int count)
    {
        // Prefab names join hero, team and "Animations": index 0 gives Albert followed by the name
        // of (Team)0, and Freya's index 4, which is not below TeamCount, gives
        // "FreyaBearAnimations".
        var list = new GameObject[count];
        for (int i = 0; i < count; i++)
        {
            list[i] = Build.Prefab(hero + (i < TeamCount ? ((Team)i).ToString() : "Bear") + "Animations");
            Animator(list[i]);
        }
        return list;
    }

    static GameObject CharacterAudio(string name, HeroType hero)
    {
        GameObject go = Build.Prefab(name);
        Build.Add<GameCharacterAudio>(go).heroType = hero;
        return go;
    }

    static GameObject PlayerTag()
    {
        // The player tag prefab: level text, health bar, race flag, status and ability spawn
        // points, rage icons and the team spawn arrow.
        GameObject go = Build.Prefab("PlayerTag");
        go.AddComponent<RectTransform>();
        PlayerTag tag = Build.Add<PlayerTag>(go);
        tag.levelText = Build.Text("Level", go.transform);
        tag.tagPanel = Build.Image("Panel", go.transform);
        tag.healthSegmentPanel = Build.Image("Segments", go.transform);
        tag.healthBarImg = Build.Image("HealthBar", go.transform);
        // The health bar's RectTransform is stored separately from its Image.
        tag.healthBarRectT = tag.healthBarImg.GetComponent<RectTransform>();
        tag.curRaceFlag = Build.Image("RaceFlag", go.transform);
        tag.flagText = Build.Text("FlagText", tag.curRaceFlag.transform);
        // The race flag and its text start hidden.
        tag.curRaceFlag.gameObject.SetActive(false);
        tag.statusSpawn = Build.Obj("StatusSpawn", go.transform).transform;
        tag.abilitySpawn = Build.Obj("AbilitySpawn", go.transform).transform;
        tag.rageIcons = new GameObject[4];
        // Four rage icons, all hidden at start.
        for (int i = 0; i < 4; i++)
        {
            tag.rageIcons[i] = Build.Image("Rage" + i, go.transform).gameObject;
            tag.rageIcons[i].SetActive(false);
        }
        GameObject arrow = Build.Image("SpawnArrow", go.transform).gameObject;
        arrow.AddComponent<Animator>();
        tag.spawnArrow = Build.Add<PlayerSpawnArrow>(arrow);
        // TeamCount * 4 = 16 arrow sprite slots, filled with blanks.
        tag.spawnArrow.arrowSprites = new Sprite[TeamCount * 4];
        Blank.Fill(tag.spawnArrow);
        tag.teamColours = TeamColours();
        // One named placeholder Sprite per StatusNotification name, in the order Enum.GetNames
        // returns them.
        string[] statuses = Enum.GetNames(typeof(PlayerTag.StatusNotification));
        tag.statusIcons = new Sprite[statuses.Length];
        for (int i = 0; i < statuses.Length; i++) tag.statusIcons[i] = new Sprite { name = statuses[i] };
        return go;
    }
}
