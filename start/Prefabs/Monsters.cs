// The monster prefabs (GameCharacterAtlas.monsterPrefabs), their attacks, the Goblin King, the portal and the gargoyle traps' projectiles.
using UnityEngine;
using Pathfinding;
using M = Monster.MonsterType;

public static partial class Prefabs
{
    /// <summary>
    /// Layer every monster prefab is put on; MonsterSight includes it.
    /// </summary>
    public const int MonsterLayer = 23;

    // Layers the monsters' sight casts see (Default, heroes, monsters), and the dungeon blocks their wall checks stop at.
    static LayerMask MonsterSight { get { return new LayerMask { value = (1 << 0) | (1 << 18) | (1 << MonsterLayer) }; } }
    /// <summary>
    /// Only BlockLayer; used for monster navigation points, the shock bomb's bolts and the monster
    /// lightning's obstacles.
    /// </summary>
    static LayerMask MonsterWalls { get { return new LayerMask { value = 1 << BlockLayer }; } }

    /// <summary>
    /// Chooses the AI class: Melee gets MeleeAI, Boomer gets BoomerAI, and Ranged and Shaman both
    /// get RangeAI, differing only in attack prefab.
    /// </summary>
    enum Kind { Melee, Ranged, Shaman, Boomer }

    /// <summary>
    /// One row of MonsterTable; effect is null for monsters whose attacks carry no status effect.
    /// </summary>
    class Stats
    {
        public M type; public Kind kind; public int tier; public string title; public int xp, health, damage, armour, speed; public float range; public AttackEffectType? effect;
    }

    /// <summary>
    /// Short constructor so each table row fits on one line; effect defaults to null.
    /// </summary>
    static Stats S(M type, Kind kind, int tier, string title, int xp, int health, int damage, int armour, int speed, float range, AttackEffectType? effect = null)
    {
        return new Stats { type = type, kind = kind, tier = tier, title = title, xp = xp, health = health, damage = damage, armour = armour, speed = speed, range = range, effect = effect };
    }

    // Monster stats (Inspector data): type, AI kind, tier, title, xp, health, damage, armour, move speed, attack range, attack effect.
    static readonly Stats[] MonsterTable =
    {
        S(M.Skeleton_Warrior, Kind.Melee, 1, "Skeleton Warrior", 4, 24, 4, 4, 11, 20),
        S(M.Skeleton_Archer, Kind.Ranged, 1, "Skeleton Archer", 4, 18, 3, 2, 10, 60),
        S(M.Goopy, Kind.Melee, 1, "Goopy", 3, 20, 3, 0, 9, 20, AttackEffectType.Poison),
        S(M.Fang, Kind.Melee, 1, "Fang", 3, 16, 3, 0, 14, 20),
        S(M.Rat, Kind.Melee, 1, "Rat", 2, 12, 2, 0, 13, 20),
        S(M.Imp_Warrior, Kind.Melee, 1, "Imp Warrior", 4, 22, 4, 2, 12, 20),
        S(M.Imp_Archer, Kind.Ranged, 1, "Imp Archer", 4, 18, 3, 0, 11, 60),
        S(M.Imp_Shaman, Kind.Shaman, 1, "Imp Shaman", 5, 18, 2, 0, 10, 60, AttackEffectType.Poison),
        S(M.Imp_Boomer, Kind.Boomer, 1, "Imp Boomer", 5, 14, 12, 0, 14, 20),
        S(M.Scourge_Warrior, Kind.Melee, 2, "Scourge Warrior", 6, 36, 5, 6, 11, 20),
        S(M.Scourge_Archer, Kind.Ranged, 2, "Scourge Archer", 6, 28, 5, 4, 10, 60),
        S(M.Flamey, Kind.Ranged, 2, "Flamey", 6, 30, 4, 2, 11, 60, AttackEffectType.Fire),
        S(M.Cynder, Kind.Melee, 2, "Cynder", 6, 32, 5, 2, 12, 20, AttackEffectType.Fire),
        S(M.Wraith, Kind.Melee, 2, "Wraith", 7, 30, 6, 0, 14, 20, AttackEffectType.Cold),
        S(M.Zombie, Kind.Melee, 2, "Zombie", 6, 44, 6, 4, 8, 20),
        S(M.Kobold_Warrior, Kind.Melee, 2, "Kobold Warrior", 6, 34, 5, 6, 12, 20),
        S(M.Kobold_Archer, Kind.Ranged, 2, "Kobold Archer", 6, 28, 5, 4, 11, 60),
        S(M.Kobold_Shaman, Kind.Shaman, 2, "Kobold Shaman", 7, 28, 3, 2, 10, 60, AttackEffectType.Poison),
        S(M.Kobold_Boomer, Kind.Boomer, 2, "Kobold Boomer", 7, 20, 16, 0, 14, 20),
        S(M.Wight_Warrior, Kind.Melee, 3, "Wight Warrior", 9, 52, 7, 8, 12, 20, AttackEffectType.Cold),
        S(M.Wight_Archer, Kind.Ranged, 3, "Wight Archer", 9, 42, 6, 6, 11, 60, AttackEffectType.Cold),
        S(M.Sparky, Kind.Ranged, 3, "Sparky", 9, 40, 6, 4, 13, 60, AttackEffectType.Shock),
        S(M.Buzzard, Kind.Melee, 3, "Buzzard", 8, 38, 6, 2, 16, 20),
        S(M.Minotaur, Kind.Melee, 3, "Minotaur", 12, 70, 9, 10, 11, 20),
        S(M.Evil_Eye, Kind.Ranged, 3, "Evil Eye", 10, 44, 7, 4, 9, 60, AttackEffectType.Daze),
        S(M.Gremlin_Warrior, Kind.Melee, 3, "Gremlin Warrior", 9, 50, 7, 8, 12, 20),
        S(M.Gremlin_Archer, Kind.Ranged, 3, "Gremlin Archer", 9, 40, 6, 6, 11, 60),
        S(M.Gremlin_Shaman, Kind.Shaman, 3, "Gremlin Shaman", 10, 40, 4, 4, 10, 60, AttackEffectType.Poison),
        S(M.Gremlin_Boomer, Kind.Boomer, 3, "Gremlin Boomer", 10, 28, 20, 0, 14, 20),
        S(M.Cave_Troll, Kind.Melee, 3, "Cave Troll", 14, 90, 10, 12, 9, 20),
    };

    // Goblin King: health, damage, armour, move speed.
    const int KingHealth = 200, KingDamage = 10, KingArmour = 8, KingSpeed = 10;

    /// <summary>
    /// Builds one prefab per MonsterTable row in table order; the melee attack, plain projectile,
    /// poison cloud and corpse effect are built once and shared by every monster that uses them,
    /// while each boomer gets its own bomb.
    /// </summary>
    public static MonsterAtlasItem[] Monsters()
    {
        GameObject melee = MeleeAttackPrefab();
        GameObject projectile = ProjectilePrefab("MonsterProjectile");
        GameObject poison = PoisonProjectile();
        GameObject corpse = Effect("SmoulderingCorpse");
        MonsterAtlasItem[] items = new MonsterAtlasItem[MonsterTable.Length];
        for (int i = 0; i < MonsterTable.Length; i++)
        {
            Stats s = MonsterTable[i];
            // The prefab is named after its MonsterType, e.g. "Imp_Archer".
            GameObject go = Build.Prefab(s.type.ToString());
            AIBase ai;
            if (s.kind == Kind.Melee)
            {
                MeleeAI m = Build.Add<MeleeAI>(go);
                m.attackPrefab = melee;
                ai = m;
            }
            else if (s.kind == Kind.Boomer)
            {
                BoomerAI b = Build.Add<BoomerAI>(go);
                // The bomb is built per monster type, because its blast depends on the type.
                b.bombPrefab = BoomerBomb(s.type);
                ai = b;
            }
            else
            {
                RangeAI r = Build.Add<RangeAI>(go);
                // Shamans throw the shared poison cloud; the other Ranged monsters fire the shared
                // projectile.
                r.attackPrefab = s.kind == Kind.Shaman ? poison : projectile;
                ai = r;
            }
            // Must come after the AI component exists, since Character builds the body on that
            // component's object and sets its transforms.
            Character(ai, s.health, s.damage, s.armour, s.speed);
            // Ranged attackers fire from the Center point that Character just created, so this
            // line must follow it.
            if (s.kind == Kind.Ranged || s.kind == Kind.Shaman)
                ((RangeAI)ai).projectileTransform = ai.characterCenterTransform;
            ai.smoulderingCorpseObject = corpse;
            ai.attackRange = s.range;
            ai.losLayerMask = MonsterSight;
            // Rows with an effect also get an element and one AttackEffect whose level is the
            // tier: Wraith, tier 2 with Cold, gets AttackType.Cold and a level 2 Cold effect at
            // inflictRate 25 for 1, while Evil_Eye's Daze maps to Physical.
            if (s.effect != null)
            {
                ai.aiAttackType = ElementOf(s.effect.Value);
                ai.aiAttackEffects = new[] { new AttackEffect { effectType = s.effect.Value, level = s.tier, inflictRate = 25, duration = 1f } };
            }
            // Monster is added after the AI and body; its tier is the table tier cast to
            // MonsterTier, which relies on that enum's values matching tiers 1 to 3.
            Monster monster = Build.Add<Monster>(go);
            monster.monsterType = s.type;
            monster.monsterTier = (Monster.MonsterTier)s.tier;
            monster.title = s.title;
            monster.xpValue = s.xp;
            // The atlas item pairs the type with its prefab, so lookups by MonsterType find it.
            items[i] = new MonsterAtlasItem { monsterType = s.type, prefab = go };
        }
        return items;
    }

    // The boss room's Goblin King: GoblinKingAI with its champion tag and fart cloud.
    public static GameObject GoblinKing()
    {
        // Same shared body as the table monsters, but built from the King constants, with the
        // Monster component set by hand.
        GameObject go = Build.Prefab("Goblin_King");
        GoblinKingAI king = Build.Add<GoblinKingAI>(go);
        // The King fights in the open boss room, so his body keeps the full 10 width.
        Character(king, KingHealth, KingDamage, KingArmour, KingSpeed, 10f);
        // GetComponentInChildren finds the animator Character created under "Animator"; the King
        // also plays both ability animations.
        GameCharacterAnimator animator = king.GetComponentInChildren<GameCharacterAnimator>();
        animator.hasAbility1Anim = animator.hasAbility2Anim = true;
        king.smoulderingCorpseObject = Effect("SmoulderingCorpse");
        king.losLayerMask = MonsterSight;
        // The fart cloud uses the same sight mask as the King's own line of sight.
        king.fartLayerMask = MonsterSight;
        king.fartAttackObj = FartCloud();
        // A champion tag prefab with a health bar, held by the King as championTagPrefab.
        GameObject tag = Build.Prefab("ChampionTag");
        tag.AddComponent<RectTransform>();
        ChampionTag champion = Build.Add<ChampionTag>(tag);
        champion.healthBarRectT = Build.Image("HealthBar", tag.transform).GetComponent<RectTransform>();
        king.championTagPrefab = tag;
        Monster monster = Build.Add<Monster>(go);
        monster.monsterType = M.Goblin_King;
        monster.monsterTier = Monster.MonsterTier.Tier3;
        monster.title = "Goblin King";
        // The King's xp value is set here, not in MonsterTable.
        monster.xpValue = 50;
        return go;
    }

    // The body every monster shares: rigidbody, trigger collider, tag and layer, the four transforms, navigator, animator and audio.
    static void Character(GameCharacter c, int health, int damage, int armour, int speed, float width = 6f)
    {
        // The shared body for every table monster and the King, with width defaulting to 6.
        GameObject go = c.gameObject;
        go.tag = "Monster";
        go.layer = MonsterLayer;
        // Rigidbody, trigger box and CharacterController2D on the root.
        go.AddComponent<Rigidbody2D>();
        BoxCollider2D col = go.AddComponent<BoxCollider2D>();
        col.isTrigger = true;
        // 6 wide is narrow enough to walk the path nodes one column off a wall without catching its corner.
        col.size = new Vector2(width, 10f);
        // Offset 5 with height 10 makes the box span from 0 to 10, so its bottom sits on the Feet
        // point.
        col.offset = new Vector2(0f, 5f);
        go.AddComponent<CharacterController2D>();
        c.CharacterType = GameCharacter.GameCharacterType.Monster;
        c.Health = health;
        c.Damage = damage;
        c.Armour = armour;
        c.BaseMoveSpeed = speed;
        // Navigation points are tested against MonsterWalls.
        c.navPointLayerMask = MonsterWalls;
        // Four marker points straight above the root: feet at 0, center at 6, stun at 14 and
        // combat text at 18, the last two above the 10-tall box.
        c.characterFeetTransform = Point("Feet", go, 0f);
        c.characterCenterTransform = Point("Center", go, 6f);
        c.stunTransform = Point("Stun", go, 14f);
        c.combatTextTransform = Point("CombatText", go, 18f);

        // Monster navigators use radius 4, not the default 2 that drifting clouds use.
        Navigator(go, 4f);

        GameCharacterAnimator animator = Animator("Animator", go.transform);
        // The attack animation lasts 0.4, the same as the melee attack's life in
        // MeleeAttackPrefab.
        animator.attack1Animation.animationTime = 0.4f;

        // The audio child is created as its own prefab object under the monster.
        c.gameCharacterAudio = Build.Add<GameCharacterAudio>(Build.Prefab("Audio", go.transform));
    }

    static Transform Point(string name, GameObject parent, float height)
    {
        // Creates an empty named child at the given height above its parent.
        Transform t = Build.Prefab(name, parent.transform).transform;
        t.localPosition = new Vector3(0f, height, 0f);
        return t;
    }

    // A GameCharacterAnimator with a body renderer and blank sprites in every direction; idle and walk loop.
    static GameCharacterAnimator Animator(string name, Transform parent)
    {
        // Used for monster bodies and for both bomb halves; the renderer gets no sprite here.
        GameObject go = Build.Prefab(name, parent);
        SpriteRenderer body = go.AddComponent<SpriteRenderer>();
        GameCharacterAnimator animator = Build.Add<GameCharacterAnimator>(go);
        animator.bodyRenderer = body;
        animator.hasAttack1Anim = true;
        animator.idleAnimation.loop = true;
        animator.walkAnimation.loop = true;
        return animator;
    }

    /// <summary>
    /// Maps a status effect to its attack element; Daze, Persistant and any other effect fall to
    /// Physical.
    /// </summary>
    static AttackType ElementOf(AttackEffectType effect)
    {
        switch (effect)
        {
            case AttackEffectType.Fire: return AttackType.Fire;
            case AttackEffectType.Cold: return AttackType.Cold;
            case AttackEffectType.Shock: return AttackType.Shock;
            case AttackEffectType.Poison: return AttackType.Poison;
            default: return AttackType.Physical;
        }
    }

    /// <summary>
    /// Base of every monster attack: tag "Attack" and an empty SpriteRenderer; unlike ItemAttack,
    /// it sets no layer.
    /// </summary>
    static GameObject AttackObject(string name)
    {
        GameObject go = Build.Prefab(name);
        go.tag = "Attack";
        go.AddComponent<SpriteRenderer>();
        return go;
    }

    // MeleeAI.attackPrefab: a short-lived trigger box in front of the monster.
    static GameObject MeleeAttackPrefab()
    {
        GameObject go = AttackObject("MonsterMeleeAttack");
        // A 28 by 22 trigger box that lasts 0.4.
        Trigger<BoxCollider2D>(go).size = new Vector2(28f, 22f);
        MeleeAttack attack = Build.Add<MeleeAttack>(go);
        attack.attackLifeTime = 0.4f;
        return go;
    }

    // RangeAI.attackPrefab and the gargoyles' bolts: a projectile flying along its up axis.
    static GameObject ProjectilePrefab(string name, AttackType type = AttackType.Physical)
    {
        GameObject go = AttackObject(name);
        // A radius 2 trigger moving at 120 for 1.5, so at that speed it covers up to 180 units;
        // the type defaults to Physical.
        Trigger<CircleCollider2D>(go).radius = 2f;
        ProjectileAttack attack = Build.Add<ProjectileAttack>(go);
        attack.projectileSpeed = 120f;
        attack.projectileLifeTime = 1.5f;
        attack.attackType = type;
        return go;
    }

    // A poison cloud that drifts along an A* path (the shamans' attack and the poison gargoyle's bolt).
    static GameObject PoisonProjectile()
    {
        GameObject go = AttackObject("PoisonProjectile");
        // A cloud of radius 8 with its own navigator, lasting 4; it checks line of sight with
        // MonsterSight and has a particle cloud effect.
        DriftingCloud(go, 8f);
        PoisonProjectileAttack attack = Build.Add<PoisonProjectileAttack>(go);
        attack.attackType = AttackType.Poison;
        attack.attackLifeTime = 4f;
        attack.losLayerMask = MonsterSight;
        attack.poisonCloudEffect = Effect("PoisonCloudEffect");
        return go;
    }

    /// <summary>
    /// Navigator child: an A* Seeker, a round trigger of the given radius and AINavigator.
    /// </summary>
    static void Navigator(GameObject parent, float radius = 2f)
    {
        GameObject nav = Build.Prefab("AINavigator", parent.transform);
        nav.AddComponent<Seeker>();
        Trigger<CircleCollider2D>(nav).radius = radius;
        Build.Add<AINavigator>(nav);
    }

    // A poison cloud piece's body: a round trigger that moves along its navigator's path.
    static void DriftingCloud(GameObject go, float radius)
    {
        // Order: trigger, controller, then the navigator child with its default radius 2.
        Trigger<CircleCollider2D>(go).radius = radius;
        go.AddComponent<CharacterController2D>();
        Navigator(go);
    }

    static GameObject Effect(string name)
    {
        // An effect prefab is just a named object with a ParticleSystem.
        GameObject go = Build.Prefab(name);
        go.AddComponent<ParticleSystem>();
        return go;
    }

    // FartCloudAttack with its four drifting pieces (the Gremlin Boomer's bomb and the Goblin King's fart).
    static GameObject FartCloud()
    {
        // Each call builds a new piece and cloud, so the King and the Gremlin Boomer's bomb get
        // separate prefabs; each piece is a radius 10 drifting cloud.
        GameObject piece = Build.Prefab("FartCloudPiece");
        piece.tag = "Attack";
        DriftingCloud(piece, 10f);
        FartCloudChild child = Build.Add<FartCloudChild>(piece);
        child.poisonCloudEffect = Effect("PoisonCloudEffect");
        child.losLayerMask = MonsterSight;

        GameObject go = Build.Prefab("FartCloud");
        go.tag = "Attack";
        // The parent holds the piece prefab in cloudAttackPrefabs.
        Build.Add<FartCloudAttack>(go).cloudAttackPrefabs = piece;
        return go;
    }

    // BoomerAI.bombPrefab: the carried bomb (two animators that copy the carrier's) and its blast by type.
    static GameObject BoomerBomb(M type)
    {
        GameObject go = Build.Prefab(type + "Bomb");
        // Kinematic body with a radius 3 collider that starts disabled; the Unity Animator added
        // below also starts disabled.
        go.AddComponent<Rigidbody2D>().isKinematic = true;
        CircleCollider2D col = go.AddComponent<CircleCollider2D>();
        col.radius = 3f;
        col.enabled = false;
        BoomerBombAnimate animate = Build.Add<BoomerBombAnimate>(go);
        animate.bombAAnimator = Animator("BombA", go.transform);
        animate.bombBAnimator = Animator("BombB", go.transform);
        // Both halves play the ability 1 animation, and their renderers are handed to
        // BoomerBombAnimate too.
        animate.bombAAnimator.hasAbility1Anim = animate.bombBAnimator.hasAbility1Anim = true;
        animate.rendererA = animate.bombAAnimator.bodyRenderer;
        animate.rendererB = animate.bombBAnimator.bodyRenderer;
        animate.animator = go.AddComponent<UnityEngine.Animator>();
        animate.animator.enabled = false;

        BoomerBombAttack attack;
        // Blast by type: the Kobold Boomer gets shock lightning stopped by MonsterWalls, the
        // Gremlin Boomer a fart cloud, and every other boomer (the Imp in the table) a fire
        // explosion.
        if (type == M.Kobold_Boomer)
        {
            BoomerBombShockAttack shock = Build.Add<BoomerBombShockAttack>(go);
            shock.boltLayerMask = MonsterWalls;
            shock.explosionAttack = Lightning();
            attack = shock;
        }
        else if (type == M.Gremlin_Boomer)
        {
            attack = Build.Add<BoomerBombFartAttack>(go);
            attack.explosionAttack = FartCloud();
        }
        else
        {
            attack = Build.Add<BoomerBombAttack>(go);
            attack.explosionAttack = Explosion();
        }
        // Whichever attack was added gets the same animate component.
        attack.boomerBombAnimate = animate;
        return go;
    }

    static GameObject Explosion()
    {
        GameObject go = AttackObject("BombExplosion");
        // A radius 20 fire blast; the Persistant effect is added to the class's own attackEffects
        // list.
        Trigger<CircleCollider2D>(go).radius = 20f;
        AttackBase attack = Build.Add<AttackBase>(go);
        attack.attackType = AttackType.Fire;
        attack.attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Persistant });
        return go;
    }

    static GameObject Lightning()
    {
        // Same shape as the storm helm's lightning, but stopped by MonsterWalls and without a
        // SelfDestroy.
        GameObject bolt = AttackObject("LightningBolt");
        Trigger<BoxCollider2D>(bolt).size = new Vector2(12f, 8f);
        Build.Add<LightningChildAttack>(bolt);

        GameObject go = AttackObject("Lightning");
        LightningParentAttack lightning = Build.Add<LightningParentAttack>(go);
        lightning.attackType = AttackType.Shock;
        lightning.childAttackPrefab = bolt;
        lightning.obstacleMask = MonsterWalls;
        return go;
    }

    // GargoyleTrapEntity.proj{Fire,Poison,Shock,Cold}Prefab: the bolt of a gargoyle of that trap type.
    public static GameObject GargoyleProjectile(Trap.TrapType trapType)
    {
        // A new prefab per call; any trap type other than poison, shock or cold gets the fire
        // bolt.
        switch (trapType)
        {
            case Trap.TrapType.Gargoyle_Poison: return PoisonProjectile();
            case Trap.TrapType.Gargoyle_Shock: return ProjectilePrefab("GargoyleShockBolt", AttackType.Shock);
            case Trap.TrapType.Gargoyle_Cold: return ProjectilePrefab("GargoyleColdBolt", AttackType.Cold);
            default: return ProjectilePrefab("GargoyleFireBolt", AttackType.Fire);
        }
    }

    // AISpawnController.portalPrefab: a Portal with its spawn effect.
    public static GameObject Portal()
    {
        GameObject go = Build.Prefab("Portal");
        go.AddComponent<SpriteRenderer>();
        Portal portal = Build.Add<Portal>(go);
        // The spawn effect is tagged "Effect", has a particle system and removes itself after 1.
        GameObject effect = Build.Prefab("PortalSpawnEffect");
        effect.tag = "Effect";
        effect.AddComponent<ParticleSystem>();
        Build.Add<SelfDestroy>(effect).timer = 1f;
        portal.spawnEffectPrefab = effect;
        return go;
    }
}

public static partial class Scenes
{
    // GameCharacterAtlas with the player prefab and the monster prefabs.
    public static GameCharacterAtlas AddCharacterAtlas()
    {
        GameCharacterAtlas atlas = Build.Add<GameCharacterAtlas>(Build.Obj("GameCharacterAtlas"));
        atlas.playerPrefab = Prefabs.Player();
        atlas.monsterPrefabs = Prefabs.Monsters();
        // No pets: an empty array rather than null.
        atlas.petPrefabs = new MonsterAtlasItem[0];
        return atlas;
    }

    public static AISpawnController AddAISpawn()
    {
        AISpawnController spawn = Build.Add<AISpawnController>(Build.Obj("AISpawnController"));
        // The portal prefab is built fresh for this controller.
        spawn.portalPrefab = Prefabs.Portal();
        return spawn;
    }
}
