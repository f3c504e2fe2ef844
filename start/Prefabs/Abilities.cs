// The AbilityAtlas: one prefab per AbilityType value, in enum order, with its attack and effect sub-prefabs.
using System;
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
    /// <summary>
    /// Builds the AbilityAtlas under parent, or at the scene root when parent is null; Build.Add
    /// fills its blank art fields first, then atlas is replaced by the full list from
    /// Prefabs.Abilities.
    /// </summary>
    public static AbilityAtlas AddAbilityAtlas(Transform parent = null)
    {
        AbilityAtlas atlas = Build.Add<AbilityAtlas>(Build.Obj("AbilityAtlas", parent));
        atlas.atlas = Prefabs.Abilities();
        return atlas;
    }
}

public static partial class Prefabs
{
    // Inspector data of the ability prefabs (world units, seconds).
    const float ProjectileRadius = 2f, ProjectileLife = 1.5f, ThrowLife = 0.4f;
    const float MeleeWidth = 12f, MeleeHeight = 8f, MeleeLife = 0.3f;
    const float ChargeRadius = 8f;
    const int ChargeDamage = 4;
    /// <summary>
    /// Whirlwind uses ChargeRadius doubled, 16 units, the same as ExplosionRadius; AuraRadius 30 is
    /// shared by the divine aura, healing light, healing totem and war cry triggers.
    /// </summary>
    const float ExplosionRadius = 16f, AuraRadius = 30f, BurstRadius = 24f;
    const float FlameSize = 12f, HammerRadius = 4f, BeamRadius = 24f, WrathLife = 4f, WarcryLife = 1f;
    /// <summary>
    /// ChickenRadius also sizes the gatling gun's trigger, at twice its value: 8 units.
    /// </summary>
    const float BombRadius = 2f, BombDrag = 5f, ChickenSpeed = 30f, ChickenRadius = 4f, FairyRadius = 6f;
    /// <summary>
    /// EffectLife is both the default lifetime of Fx and the phoenix's animationTimer.
    /// </summary>
    const float EffectLife = 1f, SummonSize = 10f, SummonSpeed = 12f, SummonRange = 20f;
    const int SummonHealth = 60;

    // Attack and ability objects sit on the "Ignore Raycast" layer; ability casts stop at the dungeon's blocks, sight also sees heroes and monsters.
    public const int AttackLayer = 2;
    /// <summary>
    /// ObstacleMask holds only the block layer, so the charge, cast, navigation and ray masks built
    /// from it ignore heroes and monsters; each read returns a new LayerMask value.
    /// </summary>
    public static LayerMask ObstacleMask { get { return new LayerMask { value = 1 << BlockLayer }; } }
    /// <summary>
    /// Layer 23 here is the layer Summon puts its monsters on; this mask is used for the gatling
    /// gun's fire mask and a summon's line of sight.
    /// </summary>
    public static LayerMask SightMask { get { return new LayerMask { value = (1 << BlockLayer) | (1 << 18) | (1 << 23) }; } }

    // Every ability prefab, indexed by (int)AbilityType.
    public static GameObject[] Abilities()
    {
        // Enum.GetValues returns the values sorted by value, so list position i holds the prefab
        // of the i-th value; a value with no case in Ability throws and aborts the whole list.
        var list = new List<GameObject>();
        foreach (AbilityType type in Enum.GetValues(typeof(AbilityType)))
        {
            GameObject go = Ability(type);
            // Renames from the component type name that Ab gave it to the enum name, e.g.
            // AbilityType.BasicAttack_Albert is built as "AbilityBasicAttackAlbert" and ends up
            // named "BasicAttack_Albert".
            go.name = type.ToString();
            list.Add(go);
        }
        return list.ToArray();
    }

    static GameObject Ability(AbilityType type)
    {
        // Each case returns the root prefab of one ability; most of the attack, effect and summon
        // prefabs it refers to are built as separate prefab roots and stored in its fields.
        switch (type)
        {
            case AbilityType.BasicAttack_Albert: return Basic<AbilityBasicAttackAlbert>(Projectile("AlbertBolt")).gameObject;
            // Bubble only gets its bubble effect, which removes itself after the default
            // EffectLife of 1 second.
            case AbilityType.Bubble: return Ab<AbilityBubble>(a => a.bubblePrefab = Fx("Bubble"));
            case AbilityType.UniDash: return Ab<AbilityUniDash>(a =>
            {
                a.chargeLayerMask = ObstacleMask;
                // The dash hit area is a non-persistent circle of ChargeRadius, 8 units, with life
                // 0, so it gets no SelfDestroy.
                a.attackObj = Area<AttackBase>("UniDashAttack", ChargeRadius, false, 0f);
                a.uniDashPrefab = UniDashTrail();
            });
            case AbilityType.Fairy: return Ab<AbilityFairy>(a =>
            {
                a.castLayerMask = ObstacleMask;
                a.fairyPrefab = Fairy();
                // Four teleport effect prefabs, named TeleportEffect0 to TeleportEffect3.
                a.teleportEffects = Fxs("TeleportEffect", 4);
            });
            case AbilityType.HornBeam: return Ab<AbilityHornBeam>(a => a.hornBeamAttackPrefab = HornBeam());
            case AbilityType.BasicAttack_Cosmos:
                {
                    // The Cosmos root ends up with two ability components,
                    // AbilityBasicAttackCosmos holding CosmosSwing and then a plain
                    // AbilityBasicAttack whose attackPrefab is left unset, plus an AudioSource.
                    GameObject go = Ab<AbilityBasicAttackCosmos>(a => a.attackPrefab = Melee<MeleeAttack>("CosmosSwing"));
                    go.AddComponent<AudioSource>();
                    Build.Add<AbilityBasicAttack>(go);
                    return go;
                }
            case AbilityType.DivineAura: return Ab<AbilityDivineAura>(a =>
            {
                // Life 0 gives the aura effect no SelfDestroy; the trigger on the ability object
                // itself covers AuraRadius, 30 units.
                a.divineAuraEffect = Fx("DivineAuraEffect", 0f);
                Trigger<CircleCollider2D>(a.gameObject).radius = AuraRadius;
            });
            case AbilityType.HolyHammer: return Ab<AbilityHolyHammer>(a =>
            {
                a.chargeLayerMask = ObstacleMask;
                // HammerRoot is a child of the ability prefab itself, while the hammer prefab is a
                // separate root.
                a.hammerRootTransform = Build.Obj("HammerRoot", a.transform).transform;
                a.hammerPrefab = Area<AttackBase>("HolyHammer", HammerRadius, true, 0f);
                // The hammer's attackEffects hold Persistant, added by Area, followed by Reflect.
                a.hammerPrefab.GetComponent<AttackBase>().attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Reflect });
            });
            case AbilityType.HealingLight: return Ab<AbilityHealingLight>(a =>
            {
                Trigger<CircleCollider2D>(a.gameObject).radius = AuraRadius;
                a.healSpritesRootObj = Build.Obj("HealSprites", a.transform);
                // A one-element renderer array under HealSprites; its blank sprite is set by hand
                // because plain AddComponent, unlike Build.Add, fills nothing.
                a.healSpriteRends = new[] { Build.Obj("HealSprite", a.healSpritesRootObj.transform).AddComponent<SpriteRenderer>() };
                a.healSpriteRends[0].sprite = Blank.Sprite();
            });
            case AbilityType.Wrath: return Ab<AbilityWrath>(a =>
            {
                a.wrathLayerMask = ObstacleMask;
                // Wrath's parent lasts WrathLife, 4 seconds, through SelfDestroy; its pieces get
                // no lifetime of their own.
                a.wrathPrefab = Parent<WrathParentAttack, WrathChildAttack>("Wrath", WrathLife);
            });
            case AbilityType.BasicAttack_Drake: return Basic<AbilityBasicAttackDrake>(Projectile("DrakeFireball")).gameObject;
            case AbilityType.EmberHeart: return Ab<AbilityEmberHeart>();
            case AbilityType.Phoenix: return Ab<AbilityPhoenix>(a =>
            {
                a.abilityAttackPhoenixPrefab = Phoenix();
                a.fireBurstEfectObj = Fx("FireBurst");
            });
            case AbilityType.FireWall: return Ab<AbilityFireWall>(a =>
            {
                a.fireLayerMask = ObstacleMask;
                // Life 0: the fire wall parent gets no SelfDestroy, unlike Wrath.
                a.abilityAttackFirePrefab = Parent<FireWallParentAttack, FireWallChildAttack>("FireWall", 0f);
            });
            case AbilityType.MoltenGolem: return Ab<AbilityMoltenGolem>(a =>
            {
                a.castLayerMask = ObstacleMask;
                a.meteorEffect = Fx("Meteor");
                // The meteor explosion is a persistent circle of ExplosionRadius, 16 units; the
                // golem comes from Summon.
                a.explosionPrefab = Area<AttackBase>("MeteorExplosion", ExplosionRadius, true, 0f);
                a.fireBurstEffect = Fx("FireBurst");
                a.moltemGolemMonsterPrefab = Summon(Monster.MonsterType.Golem);
            });
            case AbilityType.BasicAttack_Freya_Projectile: return Basic<AbilityBasicAttackFreyaProjectile>(Projectile("FreyaThorn")).gameObject;
            case AbilityType.BarkSkin: return Ab<AbilityBarkSkin>();
            case AbilityType.BearForm: return Ab<AbilityBearForm>(a =>
            {
                a.chargeLayerMask = ObstacleMask;
                // Bear form, bombing run and shadow meld each put a persistent hitbox of
                // ChargeDamage 4 and radius ChargeRadius 8 on the ability object itself, next to
                // the ability component.
                ChargeHitbox(a.gameObject);
                // The bear's own basic attack is a whole ability prefab built through Basic, kept
                // in this field rather than in the atlas list.
                a.bearAttackAbilityPrefab = Basic<AbilityBasicAttackFreyaMelee>(Melee<MeleeAttack>("BearSwipe")).gameObject;
            });
            case AbilityType.HealingTotem: return Ab<AbilityHealingTotem>(a => a.totemPrefab = Totem());
            case AbilityType.SummonWoodkin: return Ab<AbilitySummonWoodkin>(a => a.woodkinPrefab = Summon(Monster.MonsterType.Woodkin));
            // setup runs after attackPrefab is set, so Gasket gets both its GasketShot projectile
            // and a SmokeCloud effect that removes itself after 1 second.
            case AbilityType.BasicAttack_Gasket: return Basic<AbilityBasicAttackGasket>(Projectile("GasketShot"), a => a.smokeCloud = Fx("SmokeCloud")).gameObject;
            case AbilityType.Ricochet: return Ab<AbilityRicochet>();
            case AbilityType.BombingRun: return Ab<AbilityBombingRun>(a =>
            {
                a.chargeLayerMask = ObstacleMask;
                ChargeHitbox(a.gameObject);
                a.bombAttackPrefab = Bomb();
            });
            case AbilityType.TickinChicken: return Ab<AbilityTickinChicken>(a =>
            {
                a.castLayerMask = ObstacleMask;
                a.chickenPrefab = Chicken();
            });
            case AbilityType.GatlingGun: return Ab<AbilityGatlingGun>(a =>
            {
                a.castLayerMask = ObstacleMask;
                a.gatlingGunPrefab = GatlingGun();
            });
            case AbilityType.BasicAttack_Helga: return Basic<AbilityBasicAttackMelee>(Melee<MeleeAttack>("HelgaAxe")).gameObject;
            case AbilityType.BloodRage: return Ab<AbilityBloodRage>();
            case AbilityType.Whirlwind: return Ab<AbilityWhirlwind>(a =>
            {
                a.chargeLayerMask = ObstacleMask;
                a.gameObject.AddComponent<AudioSource>();
                // Whirlwind's area is twice ChargeRadius, 16 units, and its root also gets an
                // AudioSource.
                a.attackObj = Area<AttackBase>("WhirlwindAttack", ChargeRadius * 2f, false, 0f);
            });
            case AbilityType.Throw: return Ab<AbilityThrow>(a =>
            {
                a.throwAttackPrefab = Projectile("ThrowingAxe");
                // ProjectileAttack's own lifetime becomes 0.4 s; the SelfDestroy that Projectile
                // added still counts down from ProjectileLife, 1.5 s.
                a.throwAttackPrefab.GetComponent<ProjectileAttack>().projectileLifeTime = ThrowLife;
            });
            case AbilityType.BattleCry: return Ab<AbilityBattleCry>(a => a.battleCryPrefab = Warcry());
            // Luna's basic attack carries a plain arrow and a cold arrow with a level 1 Cold
            // effect.
            case AbilityType.BasicAttack_Luna: return Basic<AbilityBasicAttackLuna>(Projectile("LunaArrow"), a => a.lunaColdArrowPrefab = ColdArrow("LunaColdArrow")).gameObject;
            case AbilityType.FrostArrows: return Ab<AbilityFrostArrows>();
            case AbilityType.ShadowMeld: return Ab<AbilityShadowMeld>(a =>
            {
                a.chargeLayerMask = ObstacleMask;
                ChargeHitbox(a.gameObject);
                a.shadowFormEffect = Fx("ShadowForm");
            });
            case AbilityType.DarkFlock: return Ab<AbilityDarkFlock>(a =>
            {
                // DarkFlock's trigger sits on the ability object with BurstRadius, 24 units.
                Trigger<CircleCollider2D>(a.gameObject).radius = BurstRadius;
                a.darkFlockEffectObj = Fx("DarkFlock");
            });
            case AbilityType.ArrowStorm: return Ab<AbilityArrowStorm>(a =>
            {
                a.arrowAttackPrefab = Projectile("StormArrow");
                a.frostArrowAttackPrefab = ColdArrow("StormFrostArrow");
            });
            case AbilityType.BasicAttack_Reginald: return Basic<AbilityBasicAttackMelee>(Melee<MeleeAttack>("ReginaldSword")).gameObject;
            case AbilityType.Block: return Ab<AbilityBlock>();
            case AbilityType.Charge: return Ab<AbilityCharge>(a =>
            {
                a.chargeLayerMask = ObstacleMask;
                a.attackObj = Area<AttackBase>("ChargeAttack", ChargeRadius, false, 0f);
            });
            // Bash and Cleave use 12 by 8 melee boxes that destroy themselves after 0.3 s.
            case AbilityType.Bash: return Ab<AbilityBash>(a => a.attackObj = Melee<MeleeAttack>("ShieldBash"));
            case AbilityType.Cleave: return Ab<AbilityCleave>(a => a.attackObj = Melee<MeleeAttack>("Cleave"));
        }
        // Reached by any AbilityType value without a case, which makes Abilities throw as well.
        throw new ArgumentException("no ability prefab for " + type);
    }

    /// <summary>
    /// Build.Prefab with no parent makes a prefab root named after T; Build.Add fills T's null art
    /// fields before setup runs, so setup's assignments replace the blanks.
    /// </summary>
    static GameObject Ab<T>(Action<T> setup = null) where T : Ability, new()
    {
        GameObject go = Build.Prefab(typeof(T).Name);
        go.layer = AttackLayer;
        T ability = Build.Add<T>(go);
        if (setup != null) setup(ability);
        return go;
    }

    /// <summary>
    /// Ab returns only the GameObject, so the closure copies the component into ability for the
    /// caller; attackPrefab is set before setup, so setup can read or replace it.
    /// </summary>
    static T Basic<T>(GameObject attackPrefab, Action<T> setup = null) where T : AbilityBasicAttack, new()
    {
        T ability = null;
        Ab<T>(a => { a.attackPrefab = attackPrefab; if (setup != null) setup(a); ability = a; });
        return ability;
    }

    // A trigger collider of type C on go.
    static C Trigger<C>(GameObject go) where C : Collider2D
    {
        // Every collider from this helper is a trigger, so it reports overlaps instead of
        // blocking.
        C col = go.AddComponent<C>();
        col.isTrigger = true;
        return col;
    }

    // An attack object: T, a trigger (off until Initialise turns it on), the "Attack" tag, a blank sprite.
    static T AttackObj<T, C>(string name, out C col) where T : AttackBase, new() where C : Collider2D
    {
        GameObject go = Build.Prefab(name);
        go.tag = "Attack";
        go.layer = AttackLayer;
        go.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        T attack = Build.Add<T>(go);
        col = Trigger<C>(go);
        col.enabled = false;
        return attack;
    }

    static void Lifetime(GameObject go, float seconds)
    {
        // Zero or negative seconds add no SelfDestroy, so Area prefabs built with life 0 stay;
        // MeleeLife 0.3 gives a SelfDestroy timer of 0.3.
        if (seconds > 0f) Build.Add<SelfDestroy>(go).timer = seconds;
    }

    static void Moving(GameObject go, bool kinematic = true)
    {
        // Kinematic by default, so the body is not moved by physics forces; Bomb builds its own
        // dynamic body instead.
        go.AddComponent<Rigidbody2D>().isKinematic = kinematic;
    }

    static GameObject Projectile(string name)
    {
        CircleCollider2D col;
        ProjectileAttack p = AttackObj<ProjectileAttack, CircleCollider2D>(name, out col);
        // A 2-unit circle trigger on a kinematic body that destroys itself after 1.5 s.
        col.radius = ProjectileRadius;
        Moving(p.gameObject);
        Lifetime(p.gameObject, ProjectileLife);
        return p.gameObject;
    }

    static GameObject ColdArrow(string name)
    {
        GameObject go = Projectile(name);
        AttackBase a = go.GetComponent<AttackBase>();
        // Sets AttackType.Cold and appends a level 1 Cold effect after anything already in
        // attackEffects.
        a.attackType = AttackType.Cold;
        a.attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Cold, level = 1 });
        return go;
    }

    static GameObject Melee<T>(string name) where T : AttackBase, new()
    {
        BoxCollider2D col;
        T m = AttackObj<T, BoxCollider2D>(name, out col);
        col.size = new Vector2(MeleeWidth, MeleeHeight);
        Lifetime(m.gameObject, MeleeLife);
        return m.gameObject;
    }

    // A round attack; persistent ones hit everything inside.
    static GameObject Area<T>(string name, float radius, bool persistent, float life) where T : AttackBase, new()
    {
        CircleCollider2D col;
        T a = AttackObj<T, CircleCollider2D>(name, out col);
        col.radius = radius;
        // Only persistent areas get a Persistant effect from here; the others carry none.
        if (persistent) a.attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Persistant });
        Lifetime(a.gameObject, life);
        return a.gameObject;
    }

    // The hitbox carried by the ability object itself while a charge runs (entity damage, so it must persist).
    static void ChargeHitbox(GameObject ability)
    {
        // Added to an object that already holds the ability component, so that root carries both.
        AttackBase a = Build.Add<AttackBase>(ability);
        a.damage = ChargeDamage;
        a.attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Persistant });
        Trigger<CircleCollider2D>(ability).radius = ChargeRadius;
    }

    // A blank effect that removes itself after life seconds (0: the code removes it).
    public static GameObject Fx(string name, float life = EffectLife)
    {
        GameObject go = Build.Prefab(name);
        go.layer = AttackLayer;
        go.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        Lifetime(go, life);
        return go;
    }

    static GameObject[] Fxs(string name, int count)
    {
        var list = new GameObject[count];
        for (int i = 0; i < count; i++) list[i] = Fx(name + i);
        return list;
    }

    static GameObject UniDashTrail()
    {
        GameObject go = Build.Prefab("UniDashTrail");
        SpriteRenderer trail = Build.Obj("Trail", go.transform).AddComponent<SpriteRenderer>();
        trail.sprite = Blank.Sprite();
        // Giving the blank sprite a 1-unit bounds makes UniDashEffect's scale work out: with
        // length 10, scale.y becomes 10 * 2 / 1 = 20.
        trail.sprite.bounds = new Bounds { size = Vector3.one };
        Build.Add<UniDashEffect>(go).trailRenderer = trail;
        return go;
    }

    static GameObject Fairy()
    {
        GameObject go = Area<AttackBase>("Fairy", FairyRadius, true, 0f);
        // The fairy is a persistent area of FairyRadius 6 driven by FairyAI, with a kinematic body
        // and a particle child.
        Build.Add<FairyAI>(go);
        Moving(go);
        GameObject particles = Build.Obj("Particles", go.transform);
        particles.AddComponent<ParticleSystem>();
        particles.AddComponent<Renderer>();
        return go;
    }

    // A prefab on the attack layer with a round trigger that stays off until the code turns it on.
    static GameObject SleepingTrigger(string name, float radius)
    {
        GameObject go = Build.Prefab(name);
        go.layer = AttackLayer;
        CircleCollider2D col = Trigger<CircleCollider2D>(go);
        col.radius = radius;
        col.enabled = false;
        return go;
    }

    static GameObject HornBeam()
    {
        GameObject go = SleepingTrigger("HornBeam", BeamRadius);
        HornBeamAttack beam = Build.Add<HornBeamAttack>(go);
        SpriteRenderer sprite = Build.Obj("Beam", go.transform).AddComponent<SpriteRenderer>();
        sprite.sprite = Blank.Sprite();
        // The beam has a single renderer; the friend zone is a separate prefab with no lifetime.
        beam.spriteRend = new[] { sprite };
        GameObject friend = Fx("FriendZone", 0f);
        Build.Add<FriendZoneAttack>(friend);
        beam.friendzoneAttackPrefab = friend;
        return go;
    }

    // A ParentAttack whose pieces (C with a trigger) forward their contacts to it.
    static GameObject Parent<P, C>(string name, float life) where P : ParentAttack, new() where C : ParentChildAttack, new()
    {
        GameObject go = Build.Prefab(name);
        go.tag = "Attack";
        go.layer = AttackLayer;
        P parent = Build.Add<P>(go);
        // Persistant goes on the parent's effect list; each piece is a blank Fx with no lifetime
        // and a 12 by 12 box trigger.
        parent.attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Persistant });
        GameObject child = Fx(name + "Piece", 0f);
        child.tag = "Attack";
        Build.Add<C>(child);
        BoxCollider2D col = Trigger<BoxCollider2D>(child);
        col.size = new Vector2(FlameSize, FlameSize);
        parent.childAttackPrefab = child;
        // Only wrath and fire wall parents get a ray mask; fire wall pieces also get an Embers
        // corpse that lasts 1 s.
        WrathParentAttack wrath = parent as WrathParentAttack;
        if (wrath != null) wrath.rayLayerMask = ObstacleMask;
        FireWallParentAttack fire = parent as FireWallParentAttack;
        if (fire != null)
        {
            fire.rayLayerMask = ObstacleMask;
            child.GetComponent<FireWallChildAttack>().corpsePrefab = Fx("Embers");
        }
        // Life 0, as for the fire wall, adds no SelfDestroy; wrath gets 4 s.
        Lifetime(go, life);
        return go;
    }

    // The phoenix carries the hero; its solid body stops it at the dungeon's blocks.
    static GameObject Phoenix()
    {
        PhoenixAttack p = Area<PhoenixAttack>("Phoenix", ChargeRadius, true, 0f).GetComponent<PhoenixAttack>();
        // animationTimer takes EffectLife, 1 s; Area already gave it a persistent trigger of
        // ChargeRadius, 8 units.
        p.animationTimer = EffectLife;
        Moving(p.gameObject);
        // The Body child's collider is not a trigger, so it is the part that collides solidly.
        Build.Obj("Body", p.transform).AddComponent<CircleCollider2D>().radius = HeroRadius;
        return p.gameObject;
    }

    static GameObject Bomb()
    {
        GameObject go = Build.Prefab("Bomb");
        go.layer = AttackLayer;
        go.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        // A solid, dynamic body with drag 5, so physics slows it and it collides; its explosion is
        // a persistent area of 16 units.
        go.AddComponent<CircleCollider2D>().radius = BombRadius;
        go.AddComponent<Rigidbody2D>().drag = BombDrag;
        Build.Add<BombAttack>(go).explosionAttack = Area<AttackBase>("BombExplosion", ExplosionRadius, true, 0f);
        return go;
    }

    static GameObject Chicken()
    {
        GameObject go = SleepingTrigger("Chicken", ChickenRadius);
        Moving(go);
        ChickenBombAttack chicken = Build.Add<ChickenBombAttack>(go);
        chicken.explosionAttack = Area<AttackBase>("ChickenExplosion", ExplosionRadius, true, 0f);
        // The navigator sits on a child and moves at ChickenSpeed 30, checking obstacles with
        // ObstacleMask.
        RigidNavigator nav = Build.Add<RigidNavigator>(Build.Obj("Navigator", go.transform));
        nav.moveSpeed = ChickenSpeed;
        nav.navLayerMask = ObstacleMask;
        GameCharacterAnimator anim = Animator(Build.Obj("Animator", go.transform));
        // The chicken's body renderer is a separate Body child, not on the Animator object.
        anim.bodyRenderer = Build.Obj("Body", go.transform).AddComponent<SpriteRenderer>();
        return go;
    }

    // A GameCharacterAnimator with blank sprites for every animation and direction, every animation flagged.
    public static GameCharacterAnimator Animator(GameObject go)
    {
        GameCharacterAnimator a = Build.Add<GameCharacterAnimator>(go);
        // All five attack and ability animation flags are set to true; only idle and walk are
        // marked to loop.
        a.hasAttack1Anim = a.hasAbility1Anim = a.hasAbility2Anim = a.hasAbility3Anim = a.hasAbility4Anim = true;
        // idleAnimation and walkAnimation must already exist after Build.Add; Blank.Fill only
        // fills art fields inside non-null objects and never creates them.
        a.idleAnimation.loop = a.walkAnimation.loop = true;
        return a;
    }

    // The transforms every GameCharacter reads.
    public static void CharacterTransforms(GameCharacter c, bool audio = false)
    {
        // Offsets in local units above the root: center 4, stun 18, combat text 20; feet stays at
        // the root's origin.
        c.characterCenterTransform = Build.Obj("Center", c.transform).transform;
        c.characterCenterTransform.localPosition = new Vector3(0, 4, 0);
        c.characterFeetTransform = Build.Obj("Feet", c.transform).transform;
        c.combatTextTransform = Build.Obj("CombatText", c.transform).transform;
        c.combatTextTransform.localPosition = new Vector3(0, 20, 0);
        c.stunTransform = Build.Obj("Stun", c.transform).transform;
        c.stunTransform.localPosition = new Vector3(0, 18, 0);
        c.navPointLayerMask = ObstacleMask;
        // Audio only when asked: the totem, gatling gun and summons pass true.
        if (audio) c.gameCharacterAudio = Build.Add<GameCharacterAudio>(Build.Obj("Audio", c.transform));
    }

    static GameObject Totem()
    {
        GameObject go = Build.Prefab("HealingTotem");
        go.tag = "CharacterEntity";
        go.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        Trigger<CircleCollider2D>(go).radius = AuraRadius;
        HealingTotemEntity totem = Build.Add<HealingTotemEntity>(go);
        // A Null character type; heal pulses spawn at its feet transform, which sits at the root's
        // origin.
        totem.CharacterType = GameCharacter.GameCharacterType.Null;
        CharacterTransforms(totem, true);
        totem.healingSpawnTrans = totem.characterFeetTransform;
        totem.healPulseEffect = Fx("HealPulse");
        totem.deathEffect = Fx("TotemDeath");
        return go;
    }

    static GameObject GatlingGun()
    {
        GameObject go = Build.Prefab("GatlingGun");
        go.tag = "CharacterEntity";
        go.layer = AttackLayer;
        // Trigger radius ChickenRadius * 2, 8 units.
        Trigger<CircleCollider2D>(go).radius = ChickenRadius * 2f;
        GatlingGunAI gun = Build.Add<GatlingGunAI>(go);
        gun.CharacterType = GameCharacter.GameCharacterType.Null;
        CharacterTransforms(gun, true);
        gun.baseSpriteObj = Build.Obj("Base", go.transform);
        gun.baseSpriteObj.AddComponent<SpriteRenderer>();
        // Build.Add fills SpriteDirection's four facing sprites with blanks, and it works on the
        // SpriteRenderer added just above, which gets no sprite here.
        Build.Add<SpriteDirection>(gun.baseSpriteObj);
        gun.turretSpriteObj = Build.Obj("Turret", go.transform);
        gun.turretSpriteObj.AddComponent<SpriteRenderer>().sprite = Blank.Sprite();
        gun.bulletSpawnPosObj = Build.Obj("BulletSpawn", gun.turretSpriteObj.transform);
        // Bullets spawn 8 units along the turret's local y axis.
        gun.bulletSpawnPosObj.transform.localPosition = new Vector3(0, 8, 0);
        gun.turretSpriteObj.AddComponent<Animator>();
        // SightMask covers the block layer plus layers 18 and 23, the last being the layer Summon
        // gives its monsters.
        gun.fireLayerMask = SightMask;
        gun.bulletPrefab = Projectile("GatlingBullet");
        gun.destroyedGunPrefab = Fx("GatlingGunWreck");
        return go;
    }

    static GameObject Warcry()
    {
        GameObject go = Build.Prefab("Warcry");
        go.layer = AttackLayer;
        // A war cry trigger of AuraRadius 30 that lasts WarcryLife, 1 s; its effect prefab carries
        // WarcryEffect and has no lifetime.
        Trigger<CircleCollider2D>(go).radius = AuraRadius;
        WarcryParent cry = Build.Add<WarcryParent>(go);
        GameObject effect = Fx("WarcryEffect", 0f);
        Build.Add<WarcryEffect>(effect);
        cry.warcryEffectPrefab = effect;
        Lifetime(go, WarcryLife);
        return go;
    }

    // The monster an ability summons (Golem, Woodkin): a MeleeAI monster whose health and damage the ability sets.
    static GameObject Summon(Monster.MonsterType type)
    {
        GameObject go = Build.Prefab(type.ToString());
        go.tag = "Monster";
        // Layer 23 is one of the layers in SightMask.
        go.layer = 23;
        go.AddComponent<Rigidbody2D>();
        BoxCollider2D col = Trigger<BoxCollider2D>(go);
        col.size = new Vector2(SummonSize, SummonSize);
        // Offset by half the 10-unit size, so the box's bottom edge sits at the root's origin.
        col.offset = new Vector2(0f, SummonSize * 0.5f);
        go.AddComponent<CharacterController2D>();
        MeleeAI ai = Build.Add<MeleeAI>(go);
        ai.CharacterType = GameCharacter.GameCharacterType.Monster;
        // Health 60, move speed 12, attack range 20; line of sight uses SightMask.
        ai.Health = SummonHealth;
        ai.BaseMoveSpeed = SummonSpeed;
        ai.attackRange = SummonRange;
        ai.losLayerMask = SightMask;
        // The swing prefab is named after the type, e.g. GolemSwing or WoodkinSwing.
        ai.attackPrefab = Melee<MeleeAttack>(type + "Swing");
        CharacterTransforms(ai, true);
        GameObject nav = Build.Obj("AINavigator", go.transform);
        nav.AddComponent<Pathfinding.Seeker>();
        // The AINavigator child carries a Seeker and a trigger of radius 4.
        Trigger<CircleCollider2D>(nav).radius = 4f;
        Build.Add<AINavigator>(nav);
        GameCharacterAnimator anim = Animator(Build.Obj("Animator", go.transform));
        // Unlike the chicken, the body renderer sits on the Animator object itself.
        anim.bodyRenderer = anim.gameObject.AddComponent<SpriteRenderer>();
        Monster monster = Build.Add<Monster>(go);
        monster.monsterType = type;
        // The title and the prefab name both come from the type's name.
        monster.title = type.ToString();
        return go;
    }
}
