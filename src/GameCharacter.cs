/*
 * Models a combat participant in a Unity scene: health, defensive rolls, damage-over-time status
 * effects, movement and attack-speed modifiers, floating combat text and simple line-of-sight
 * navigation. Incoming hits enter through OnHit, which rolls evade. OnDamage then applies
 * critical, block, armour and flat reduction, and DealDamage subtracts health and, at zero, runs
 * death, kill credit and experience. Burn, poison, cold and daze each keep a list or timer plus
 * one coroutine that ticks after physics steps while the character is alive, and cold and daze
 * write shared slow fields that MoveSpeed reads. Update drives stun, silence, disable,
 * regeneration and the combat text queue, and the hit, damage and update paths return early when
 * GameActive reports no running match.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

/// <summary>
/// Subclasses extend it through virtual hooks such as OnHitOut, OnDamageIn, OnDamageOut, OnKilled,
/// OnExperience, MoveStatsUpdated and OnStunComplete, which are empty here.
/// </summary>
public class GameCharacter : MonoBehaviour
{

    public enum GameCharacterType
    {
        /// <summary>
        /// Start branches only on Monster. Player changes combat text colours and block audio, and
        /// IncMonsterDamage effects add damage only against Monster targets.
        /// </summary>
        Null, AI, Player, Monster, Trap
    }

    public enum EntityDamageType
    {
        /// <summary>
        /// The OnHit and OnDamage overloads that take this value forward it and then drop it, so
        /// these sources deal damage with no attacking character.
        /// </summary>
        WitchesEye, SpikeTrap, GargoyleTrap
    }

    public GameCharacterType CharacterType = GameCharacterType.Monster;

    public int TeamId = -1;

    /// <summary>
    /// Whatever Health holds before Awake becomes MaxHealth, so the inspector value is both the
    /// starting and the maximum health.
    /// </summary>
    public int Health = 0;
    public int MaxHealth = 0;
    /// <summary>
    /// Counts down in OnHealthRegenUpdate; starting at zero means the first regeneration heal fires
    /// on the first active frame.
    /// </summary>
    private float curHealthRegenTime = 0;
    /// <summary>
    /// x is the smallest and y the largest heal per regeneration tick; leaving both at zero turns
    /// regeneration off.
    /// </summary>
    public Vector2 HealthRegenMaxMin;
    /// <summary>
    /// Set false only by OnDead and true again by OnRespawn; the damage-over-time coroutines loop
    /// while it is true and clear their state once it turns false.
    /// </summary>
    public bool alive = true;
    [HideInInspector] public bool gameActive = true;

    /// <summary>
    /// Armour, Block and Evade are percentages checked against 1 to 100 rolls. Armour minus
    /// piercing is clamped to 1..100, Block to 1..81 and Evade to 1..60, so each keeps at least a 1
    /// percent effect even at zero.
    /// </summary>
    public int Armour = 0;
    /// <summary>
    /// Percent removed after armour, rounded up, with at least 1 point removed and at least 1 point
    /// left.
    /// </summary>
    public int DamageReduction = 0;
    public int Block = 0;
    public int Evade = 0;
    public int Accuracy = 0;
    /// <summary>
    /// Seconds between regeneration heals.
    /// </summary>
    public float HealthRegenRate = 3f;

    public float BaseMoveSpeed = 0;
    /// <summary>
    /// Multiplier left after cold and daze: 1 minus their summed reductions. With daze (0.4) and
    /// eight cold stacks (8 × 0.05 = 0.4) it drops to 0.2.
    /// </summary>
    private float baseMoveSpeedRate = 1;
    /// <summary>
    /// Percent bonuses stored as fractions, so an adjustment of 20 becomes 0.2.
    /// </summary>
    private float _itemMovePercent = 0;
    private float _abilityMovePercent = 0;
    public virtual float MoveSpeed
    {
        // Example: BaseMoveSpeed 10, item 0.2, ability 0.1 and rate 0.9 give 10 × 1.3 × 0.9 × 5 =
        // 58.5. The factor of 5 is applied only here, not in InterfaceMoveSpeed.
        get { return BaseMoveSpeed * (1 + _itemMovePercent + _abilityMovePercent) * baseMoveSpeedRate * 5; }
    }

    public void ItemAdjustMovePercent(int _value)
    {
        // The clamp runs on the running total, so a reduction cannot take it below zero and the
        // excess is lost: +10 then -20 leaves 0, and a later +10 gives 0.1. MoveStatsUpdated then
        // lets subclasses react.
        _itemMovePercent = Mathf.Clamp(_itemMovePercent += (_value * .01f), 0f, 999f);
        MoveStatsUpdated();
    }

    public void AbilityAdjustMovePercent(int _value)
    {
        // Same clamped accumulation as the item bonus, kept in its own field so ability and item
        // changes are tracked apart.
        _abilityMovePercent = Mathf.Clamp(_abilityMovePercent += (_value * .01f), 0f, 999f);
        MoveStatsUpdated();
    }

    public virtual float InterfaceMoveSpeed
    {
        // Same formula as MoveSpeed without the factor of 5, truncated toward zero: the 58.5
        // example shows 11, from 11.7.
        get { return (int)(BaseMoveSpeed * (1 + _itemMovePercent + _abilityMovePercent) * baseMoveSpeedRate); }
    }

    /// <summary>
    /// Empty hook called after every change to the move-speed inputs: item and ability percentages,
    /// cold, daze and cleanse.
    /// </summary>
    public virtual void MoveStatsUpdated()
    {
    }

    private float _baseAttackTime = 0;
    public virtual float BaseAttackTime
    {
        get { return _baseAttackTime; }
        set { _baseAttackTime = value; }
    }
    /// <summary>
    /// Attack-speed points taken by cold, five per cold stack. ColdUpdate writes it, and cleanse or
    /// the end of cold resets it to 0.
    /// </summary>
    private int _attackSpeedSlow = 0;
    public virtual int AttackSpeedSlow
    {
        get { return _attackSpeedSlow; }
        set { _attackSpeedSlow = value; }
    }
    private int _attackSpeed = 0;
    public virtual int AttackSpeed
    {
        // Cold slow is subtracted here, so the result can go negative. The setter adds it back,
        // so a change made to the slowed value keeps the slow out of the base.
        get { return _attackSpeed - _attackSpeedSlow; }
        set { _attackSpeed = value + _attackSpeedSlow; }
    }
    private float _abilitySpeed = 0;
    public virtual float AbilitySpeed
    {
        get { return _abilitySpeed; }
        set { _abilitySpeed = value; }
    }



    public int Damage = 0;
    /// <summary>
    /// Piercing, CriticalChance and IncMonsterDamage become AttackEffect entries in
    /// GetCharacterAttackEffects when they are positive.
    /// </summary>
    public int Piercing = 0;
    public int CriticalChance = 0;
    public int IncMonsterDamage = 0;
    public int DropRateIncrease = 0;

    /// <summary>
    /// Seconds between burn ticks. Each entry in the list belongs to one attacker and holds a stack
    /// count and its own timer.
    /// </summary>
    private float burnTickRate = 1.5f;
    private List<DamageOverTime> burnDots = new List<DamageOverTime>();

    /// <summary>
    /// Poison entries tick every 2 seconds.
    /// </summary>
    private float poisonTickRate = 2;
    private List<DamageOverTime> poisonDots = new List<DamageOverTime>();

    private float coldTickRate = 1f;
    /// <summary>
    /// Cold ticks once a second, and each stack removes 5 percent of move speed through this rate.
    /// </summary>
    private float coldDotRate = .05f;
    private List<DamageOverTime> coldDots = new List<DamageOverTime>();

    private Vector3 lastAttackPos = Vector3.zero;

    /// <summary>
    /// Anchors for effects and text: the center for status effects and line-of-sight aiming, the
    /// feet for nav points, combatTextTransform for floating text and stunTransform for the stun
    /// effect.
    /// </summary>
    public Transform characterCenterTransform;
    public Transform characterFeetTransform;
    public Transform combatTextTransform;
    public Transform stunTransform;
    private GameObject curHealEffect;
    private Coroutine burnRoutine;
    private GameObject curBurnEffect;
    /// <summary>
    /// Largest number of burn stacks that can be admitted. The largest incoming burn raises it, and
    /// it resets to 0 when burning ends.
    /// </summary>
    private int maxBurnStack = 0;
    private Coroutine poisonRoutine;
    private GameObject curPoisonEffect;
    private int maxPoisonStack = 0;
    private Coroutine coldRoutine;
    private GameObject curColdEffect;
    /// <summary>
    /// Share of move speed removed by cold. It is combined with dazeSpeedRateReduction every time
    /// baseMoveSpeedRate is recomputed.
    /// </summary>
    private float coldSpeedRateReduction = 0;
    private Coroutine dazeRoutine;
    private GameObject curDazeEffect;
    private float curDazeDuration;
    /// <summary>
    /// Fixed at 0.4 while a daze is active, 0 otherwise.
    /// </summary>
    private float dazeSpeedRateReduction = 0;
    private GameObject curShockEffect;
    [HideInInspector] public GameObject curWarcryEffect;
    [HideInInspector] public bool Stunned = false;
    private GameObject curStunEffect;
    /// <summary>
    /// Remaining stun seconds, capped at 3 by OnStun and counted down in StunUpdate.
    /// </summary>
    [HideInInspector] public float curStunDuration = 0;
    [HideInInspector] public bool Disabled = false;
    /// <summary>
    /// Remaining disable seconds, set by OnDisable(float) and counted down in DisableUpdate.
    /// </summary>
    [HideInInspector] public float curDisableDuration = 0;
    private bool _silenced = false;
    /// <summary>
    /// SilenceUpdate writes this only when the value changes, so an overriding setter runs once per
    /// transition.
    /// </summary>
    public virtual bool Silenced
    {
        get { return _silenced; }
        set { _silenced = value; }
    }
    /// <summary>
    /// Remaining silence seconds, capped at 3 by OnSilence.
    /// </summary>
    private float silenceTime = 0;

    /// <summary>
    /// Queued floating texts are released one every 0.2 seconds, so several messages from one hit
    /// appear staggered instead of on top of each other.
    /// </summary>
    private float combatTextTickRate = .2f;
    private float combatTextTimer = 0;
    private List<CombatTextController.CombatTextToken> combatTextTokens = new List<CombatTextController.CombatTextToken>();

    /// <summary>
    /// Spawned on death only if a burn or poison effect object is still present.
    /// </summary>
    public GameObject smoulderingCorpseObject;

    public GameCharacterAudio gameCharacterAudio;

    /// <summary>
    /// One nav point per direction index from DirectionHelper, built in Start.
    /// </summary>
    private Transform[] navigatingTransforms = new Transform[4];
    /// <summary>
    /// Distance from the feet to each nav point.
    /// </summary>
    private float navPointOffset = 10f;
    public LayerMask navPointLayerMask;
    /// <summary>
    /// Last nav point handed out; it is skipped next time when another choice exists.
    /// </summary>
    private Transform prevNavTransform = null;

    private Direction _facingDirection = Direction.South;

    private BoxCollider2D col;

    public virtual Direction FacingDirection
    {
        get { return _facingDirection; }
        set
        {
            // Writes only on change, and BlockFacingCheck reads this value to decide which side
            // can block.
            if (_facingDirection != value)
            {
                _facingDirection = value;
            }
        }
    }

    public virtual void Awake()
    {
        // The maximum feeds OnHeal's clamp and OnRespawn.
        MaxHealth = Health;
        // ColliderDisableDelay turns this collider off one second after death.
        col = GetComponent<BoxCollider2D>();
    }

    /// <summary>
    /// Unity lifecycle callback, separate from the OnDisable(float) overload that applies the
    /// Disabled state.
    /// </summary>
    public virtual void OnDisable()
    {
    }

    public virtual void Start()
    {
        // Nav points are parented under characterFeetTransform, so that transform must be assigned
        // before Start.
        SetUpNavigatingPoints();

        if (CharacterType == GameCharacterType.Monster)
        {
            if (ApplicationData.CurrentGameData != null)
            {
                // When game data exists, a character typed Monster must carry a Monster component.
                // It is scaled by the current game mode and the number of players.
                GetComponent<Monster>().ApplyModifier(ApplicationData.CurrentGameData.CurrentGameMode, ApplicationData.CurrentGameData.PlayerGameData.Length);
            }
        }
    }

    public virtual void Update()
    {
        // While no match is running nothing ticks, including combat text.
        if (!GameActive())
        {
            return;
        }

        // Combat text keeps flushing after death, so the killing blow's number still appears.
        OnCombatTextUpdate();

        if (!alive)
        {
            return;
        }

        // Status timers and regeneration stop once the character is dead.
        SilenceUpdate();
        OnHealthRegenUpdate();
        StunUpdate();
        DisableUpdate();
    }

    /// <summary>
    /// With no current game data a character always counts as active. Otherwise it needs a gauntlet
    /// in its Game state, or a tournament in Game or SuddenDeath.
    /// </summary>
    public bool GameActive()
    {
        if (ApplicationData.CurrentGameData == null)
        {
            return true;
        }

        if (GauntletController.instance != null)
        {
            if (GauntletController.instance.gameState == GauntletController.GameState.Game)
            {
                return true;
            }
        }

        if (TournamentController.instance != null)
        {
            if (TournamentController.instance.gameState == TournamentController.GameState.Game || TournamentController.instance.gameState == TournamentController.GameState.SuddenDeath)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns true when the hit is not evaded, and also while the game is inactive. It returns
    /// false when the target is dead or evades. A null attacker deals no damage but still returns
    /// true.
    /// </summary>
    public virtual bool OnHit(GameCharacter attackerGameChar, int damage, AttackType attackType, AttackBase attackBase, AttackEffect[] attackEffects = null)
    {
        if (!GameActive())
        {
            return true;
        }

        if (!alive)
        {
            return false;
        }


        // ignoreEvade stays true, and the evade roll runs, unless an IgnoreEvade effect is
        // present; that effect sets it false and skips the roll.
        bool ignoreEvade = true;
        if (attackEffects != null)
        {
            for (int i = 0; i < attackEffects.Length; i++)
            {
                if (attackEffects[i].effectType == AttackEffectType.IgnoreEvade)
                {
                    ignoreEvade = false;
                    break;
                }
            }
        }

        if (ignoreEvade && OnEvade())
        {
            OnCombatMessage("Evade");
            return false;
        }

        if (attackerGameChar != null)
        {
            // Damage is positioned from the attack object, so attackBase must be non-null here;
            // afterwards the attacker's OnHitOut hook receives the target.
            OnDamage(attackBase.transform, attackerGameChar, damage, attackType, attackEffects);
            attackerGameChar.OnHitOut(this);
        }
        return true;
    }

    /// <summary>
    /// Environmental version: the same evade handling, no attacking character, and the sound type
    /// is forced to Physical whatever the caller passed.
    /// </summary>
    public virtual bool OnHit(EntityDamageType entityDamageType, Transform attackTransform, int damage, AttackType audioAttackType, AttackBase attackBase, AttackEffect[] attackEffects = null)
    {
        if (!GameActive())
        {
            return true;
        }

        if (!alive)
        {
            return false;
        }
        

        bool ignoreEvade = true;
        if (attackEffects != null)
        {
            for (int i = 0; i < attackEffects.Length; i++)
            {
                if (attackEffects[i].effectType == AttackEffectType.IgnoreEvade)
                {
                    ignoreEvade = false;
                    break;
                }
            }
        }

        if (ignoreEvade && OnEvade())
        {
            OnCombatMessage("Evade");
            return false;
        }

        audioAttackType = AttackType.Physical;
        // Routes to the transform overload with a null attacker, so no OnHitOut, life steal, kill
        // credit or experience follows.
        OnDamage(entityDamageType, attackTransform, damage, audioAttackType, attackEffects);

        return true;
    }

    public virtual void OnHitOut(GameCharacter _hitGameCharacter)
    {
    }

    public virtual void OnDamage(EntityDamageType entityDamageType, Transform attackTransform, int damage, AttackType audioAttackType, AttackEffect[] attackEffects = null)
    {
        OnDamage(attackTransform, null, damage, audioAttackType, attackEffects);
    }

    public virtual void OnDamage(GameCharacter attackerGameChar, int damage, AttackType audioAttackType, AttackEffect[] attackEffects = null)
    {
        OnDamage(attackerGameChar.transform, attackerGameChar, damage, audioAttackType, attackEffects);
    }

    /// <summary>
    /// Order: gather modifiers, roll criticals, roll block, roll armour, apply flat reduction,
    /// apply status effects and life steal, then show text and subtract health. Block comes after
    /// the critical roll, so a blocked critical deals nothing.
    /// </summary>
    public virtual void OnDamage(Transform attackTransform, GameCharacter attackerGameChar, int damage, AttackType audioAttackType, AttackEffect[] attackEffects = null)
    {
        if (!GameActive())
        {
            return;
        }

        if (!alive)
        {
            return;
        }

        if (Health > 0)
        {
            // ignoreBlock and ignoreArmour start true, which lets the block and armour checks run.
            // IgnoreBlock and IgnoreArmour effects clear them.
            int piercing = 0;
            bool ignoreBlock = true;
            bool ignoreArmour = true;

            if (attackEffects == null)
            {
                attackEffects = new AttackEffect[0];
            }

            // IncMonsterDamage adds its level only against Monster targets. Piercing goes through
            // the OnPiercing hook, and Shock adds five piercing per level. Example: Piercing 10
            // with Shock 2 gives piercing 20.
            for (int i = 0; i < attackEffects.Length; i++)
            {
                if (attackEffects[i].effectType == AttackEffectType.IgnoreBlock)
                {
                    ignoreBlock = false;
                }
                else if (attackEffects[i].effectType == AttackEffectType.IncMonsterDamage)
                {
                    if (CharacterType == GameCharacterType.Monster)
                    {
                        damage += attackEffects[i].level;
                    }
                }
                else if (attackEffects[i].effectType == AttackEffectType.Piercing)
                {
                    piercing += OnPiercing(attackEffects[i].level);
                }
                else if (attackEffects[i].effectType == AttackEffectType.Shock)
                {
                    piercing += attackEffects[i].level * 5;
                }
                else if (attackEffects[i].effectType == AttackEffectType.IgnoreArmour)
                {
                    ignoreArmour = false;
                }
            }

            // Criticals roll after the flat additions, so IncMonsterDamage is multiplied too. Each
            // of several Critical entries rolls on the damage already raised by the ones before.
            for (int i = 0; i < attackEffects.Length; i++)
            {
                if (attackEffects[i].effectType == AttackEffectType.Critical)
                {
                    int outputDamage = 0;
                    if (OnCritical(attackEffects[i].inflictRate, damage, out outputDamage))
                    {
                        audioAttackType = AttackType.Critical;
                        damage = outputDamage;
                    }
                }
            }

            // Block needs an attack position; without a transform the block roll is skipped.
            if (attackTransform != null)
            {
                if (ignoreBlock && OnBlock(attackTransform.position))
                {
                    OnCombatMessage("Block");

                    return;
                }
            }

            // Each damage point rolls 1 to 100 separately, so armour thins damage by chance rather
            // than subtracting a flat amount. Piercing is the sum from Piercing and Shock effects
            // gathered in the first loop.
            damage = ArmourReduction(damage, piercing, ignoreArmour);

            // Example: DamageReduction 25 on 10 damage removes ceil(2.5) = 3, leaving 7. On 1
            // damage it removes 1, but the outer clamp keeps 1, so flat reduction never zeroes a
            // hit that got through armour. Results are capped at 9999.
            if (DamageReduction > 0)
            {
                if (damage > 0)
                {
                    float reductionRate = DamageReduction / 100f;
                    int reductionAmount = Mathf.Clamp(Mathf.CeilToInt(damage * reductionRate), 1, 9999);
                    damage = Mathf.Clamp(damage -= reductionAmount, 1, 9999);
                }
            }


            // Status effects land even when the hit is resisted below, except poison, which needs
            // damage above zero.
            if (attackEffects != null)
            {
                for (int i = 0; i < attackEffects.Length; i++)
                {
                    if (attackEffects[i].effectType == AttackEffectType.Fire)
                    {
                        OnBurn(attackEffects[i].level, attackerGameChar);
                    }
                    else if (attackEffects[i].effectType == AttackEffectType.Cold)
                    {
                        OnCold(attackEffects[i].level, attackerGameChar);
                    }
                    else if(attackEffects[i].effectType == AttackEffectType.Stun)
                    {
                        Stun(attackEffects[i].duration, attackEffects[i].inflictRate);
                    }
                    else if (attackEffects[i].effectType == AttackEffectType.Poison)
                    {
                        if (damage > 0)
                        {
                            OnPoison(attackEffects[i].level, attackerGameChar);
                        }
                    }
                    else if (attackEffects[i].effectType == AttackEffectType.Silence)
                    {
                        OnSilence(attackEffects[i].level);
                    }
                    else if (attackEffects[i].effectType == AttackEffectType.Shock)
                    {
                        OnShock(attackEffects[i].level * 5);
                    }
                    else if (attackEffects[i].effectType == AttackEffectType.Daze)
                    {
                        OnDaze(attackEffects[i].inflictRate, attackEffects[i].duration);
                    }
                }

                // All LifeSteal rates are summed and heal the attacker from the final damage
                // before the resist check. A zero-damage hit therefore still heals the 1-point
                // minimum that OnLifeSteal enforces.
                if (attackerGameChar != null)
                {
                    int lifeStealPercentRate = 0;
                    for (int i = 0; i < attackEffects.Length; i++)
                    {
                        if (attackEffects[i].effectType == AttackEffectType.LifeSteal)
                        {
                            lifeStealPercentRate += attackEffects[i].inflictRate;
                        }
                    }
                    if (lifeStealPercentRate > 0)
                    {
                        attackerGameChar.OnLifeSteal(damage, lifeStealPercentRate);
                    }
                }
            }

            // Armour can roll every point away; Resist is then shown and health is left unchanged.
            if (damage <= 0)
            {
                OnCombatMessage("Resist");
                return;
            }

            OnCombatDamageText(string.Empty + damage, audioAttackType);
            gameCharacterAudio.PlayAudio(audioAttackType);
            // Knockback pushes away from the attack object, except for melee attacks, which push
            // away from the attacker's center.
            Vector3 attackPos = attackTransform.position;
            AttackBase attackBase = attackTransform.GetComponent<AttackBase>();
            if (attackBase != null)
            {
                if (attackTransform.GetComponent<AttackBase>().attackBaseType == AttackBase.AttackBaseType.Melee)
                {
                    attackPos = attackerGameChar.characterCenterTransform.position;
                }
            }
            
            DealDamage(damage, attackerGameChar, attackPos);
        }
    }
    /// <summary>
    /// Subtracts health and handles death. Zero damage skips the blood splat, OnDamageOut and
    /// OnDamageIn, but the death check still runs.
    /// </summary>
    public virtual void DealDamage(int _damage, GameCharacter attackerChar, Vector3 damageFromPos)
    {
        if (!GameActive())
        {
            return;
        }

        if (_damage > 0)
        {
            if (GameCharacterEffectAtlas.instance != null)
            {
                Instantiate(GameCharacterEffectAtlas.instance.GetBloodSplat(), transform.position, Quaternion.identity);
            }

            if (attackerChar != null)
            {
                attackerChar.OnDamageOut(this, _damage);
            }

            OnDamageIn(_damage);
        }

        Health -= _damage;

        if (Health <= 0)
        {
            gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.Death);

            if (attackerChar != null)
            {
                attackerChar.OnKilled(this);

                bool tournamentInGame = TournamentController.instance != null && TournamentController.instance.gameState == TournamentController.GameState.Game;
                bool gauntletInGame = GauntletController.instance != null && GauntletController.instance.gameState == GauntletController.GameState.Game;
                // Kill credit goes to the attacker's OnKilled whenever there is an attacker.
                // Experience is given only in the Game state, not in tournament SuddenDeath. With
                // thisExperienceToMaster set, this character's own OnExperience receives itself
                // instead of the attacker's receiving it.
                if (tournamentInGame || gauntletInGame)
                {
                    if (!thisExperienceToMaster)
                    {
                        attackerChar.OnExperience(this);
                    }
                    else
                    {
                        OnExperience(this);
                    }
                }
            }
            // Burn and poison ticks pass this character's own position, which gives a zero
            // direction, so OnKnockBack returns without pushing.
            OnKnockBack(100f, transform.position - damageFromPos);
            OnDead(attackerChar);
        }
        else if (_damage > 0)
        {
            gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.DamageIn);
        }
    }

    public virtual void OnDamageIn(int _damageAmount)
    {
    }

    public virtual void OnDamageOut(GameCharacter _damagedGameCharacter, int _damageAmount)
    {
    }

    /// <summary>
    /// Criticals get a "Critical" line above the number, large size and a strong colour. Damage
    /// taken by a Player uses the player colours so it reads apart from monster damage.
    /// </summary>
    public void OnCombatDamageText(string msg, AttackType attackType)
    {
        CombatTextController.TextColour colour = CombatTextController.TextColour.MonsterDamage;
        CombatTextController.TextSize size = CombatTextController.TextSize.Regular;
        if (attackType == AttackType.Critical)
        {
            msg = "Critical\n" + msg;
            size = CombatTextController.TextSize.Large;
            colour = CombatTextController.TextColour.MonsterDamageStrong;
        }

        if (CharacterType == GameCharacterType.Player)
        {
            if (attackType == AttackType.Critical)
            {
                colour = CombatTextController.TextColour.PlayerDamageStrong;
            }
            else
            {
                colour = CombatTextController.TextColour.PlayerDamage;
            }
        }

        if (CombatTextController.instance != null)
        {
            combatTextTokens.Add(CombatTextController.instance.GetCombatTextToken(msg, colour, combatTextTransform, size));
        }
    }

    /// <summary>
    /// Used for the Evade, Block and Resist messages.
    /// </summary>
    public void OnCombatMessage(string msg)
    {
        CombatTextController.TextColour colour = CombatTextController.TextColour.MonsterDamageStrong;

        if (CharacterType == GameCharacterType.Player)
        {
            colour = CombatTextController.TextColour.PlayerDamageStrong;
        }

        if (CombatTextController.instance != null)
        {
            combatTextTokens.Add(CombatTextController.instance.GetCombatTextToken(msg, colour, combatTextTransform, CombatTextController.TextSize.Regular));
        }
    }

    public void OnCombatHealText(string msg)
    {
        if (CombatTextController.instance != null)
        {
            combatTextTokens.Add(CombatTextController.instance.GetCombatTextToken(msg, CombatTextController.TextColour.Heal, combatTextTransform, CombatTextController.TextSize.Regular));
        }
    }

    /// <summary>
    /// Giant text coloured by team, queued like the others.
    /// </summary>
    public void OnCombatTeamText(string msg, Team _team)
    {
        if (CombatTextController.instance != null)
        {
            combatTextTokens.Add(CombatTextController.instance.GetCombatTextToken(msg, _team, combatTextTransform, CombatTextController.TextSize.Giant));
        }
    }

    public void OnCombatGoldText(string msg)
    {
        if (CombatTextController.instance != null)
        {
            combatTextTokens.Add(CombatTextController.instance.GetCombatTextToken(msg, CombatTextController.TextColour.Gold, combatTextTransform, CombatTextController.TextSize.Regular));
        }
    }

    /// <summary>
    /// Drains the queue front to back: one token, then a 0.2 second wait. Tokens are queued only
    /// when CombatTextController.instance exists.
    /// </summary>
    private void OnCombatTextUpdate()
    {
        if (combatTextTimer > 0)
        {
            combatTextTimer -= Time.deltaTime;
        }

        if (combatTextTimer <= 0)
        {
            if (combatTextTokens.Count > 0)
            {
                CombatTextController.instance.InstantiateText(combatTextTokens[0]);
                combatTextTokens.RemoveAt(0);
                combatTextTimer = combatTextTickRate;
            }
        }
    }

    /// <summary>
    /// Rolls each damage point separately. With ignoreArmour true, a point lands when the 1 to 100
    /// roll beats Armour minus piercing clamped to 1..100. Example: Armour 30 and piercing 10 give
    /// threshold 20, so each point lands 80 percent of the time and 10 damage averages 8; at 100
    /// nothing lands. With ignoreArmour false each point lands on 3 or more, 98 percent. Zero or
    /// negative damage returns 0.
    /// </summary>
    public virtual int ArmourReduction(int currentDamge, int piercing = 0, bool ignoreArmour = true)
    {
        int newDamage = 0;
        for (int i = 0; i < currentDamge; i++)
        {
            int rng = Random.Range(1, 101);
            if (ignoreArmour)
            {
                if (rng > Mathf.Clamp(Armour - piercing, 1, 100))
                {
                    newDamage++;
                }
            }
            else
            {
                if (rng >= 3)
                {
                    newDamage++;
                }
            }
        }
        return newDamage;
    }

    /// <summary>
    /// True when the attack position lies on the side the character faces, judged on one axis only:
    /// facing North, any attack from above counts however far to the side it is. Any other
    /// Direction value returns false.
    /// </summary>
    public virtual bool BlockFacingCheck(Vector3 attackPos)
    {
        switch (FacingDirection)
        {
            case Direction.North:
                if (attackPos.y > transform.position.y)
                {
                    return true;
                }
                break;
            case Direction.East:
                if (attackPos.x > transform.position.x)
                {
                    return true;
                }
                break;
            case Direction.South:
                if (attackPos.y < transform.position.y)
                {
                    return true;
                }
                break;
            case Direction.West:
                if (attackPos.x < transform.position.x)
                {
                    return true;
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// A block needs the facing check, then a 1 to 100 roll at or under Block clamped to 1..81. For
    /// a Reginald hero it also plays the Ability1 clip, and any Player character must carry
    /// PlayerHero.
    /// </summary>
    public virtual bool OnBlock(Vector3 attackPos)
    {
        if (BlockFacingCheck(attackPos))
        {
            int rng = Random.Range(1, 101);
            if (rng <= Mathf.Clamp(Block, 1, 81))
            {
                gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.Block);
                if (CharacterType == GameCharacterType.Player)
                {
                    PlayerHero ph = GetComponent<PlayerHero>();
                    if (ph.heroType == HeroType.Reginald)
                    {
                        if (ph.gameCharacterAudio != null)
                        {
                            ph.gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.Ability1);
                        }
                    }
                }
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The chance is Evade percent clamped to 1..60, so Evade 0 still evades on a roll of 1.
    /// </summary>
    public virtual bool OnEvade()
    {
        int rng = Random.Range(1, 101);
        if (rng <= Mathf.Clamp(Evade, 1, 60))
        {
            return true;
        }

        return false;
    }


    /// <summary>
    /// Guarded by alive, so repeated kills run it only once. It clears stun, disable and silence
    /// but leaves burn, poison, cold and daze to their coroutines, which end on their next pass
    /// because alive is now false.
    /// </summary>
    public virtual void OnDead(GameCharacter _killedByGameChar = null)
    {
        if (!alive)
        {
            return;
        }

        alive = false;
        Health = 0;

        // Checked before any coroutine clears the effect objects, so a character that dies while
        // burning or poisoned gets the smouldering object.
        bool hasDotEffect = false;

        if (killCoroutine != null)
        {
            StopCoroutine(killCoroutine);
        }

        if (curBurnEffect != null)
        {
            hasDotEffect = true;
        }

        if (curPoisonEffect != null)
        {
            hasDotEffect = true;
        }

        curStunDuration = 0;
        Stunned = false;
        if (curStunEffect != null)
        {
            Destroy(curStunEffect);
        }

        Disabled = false;
        curDisableDuration = 0;

        Silenced = false;

        if (smoulderingCorpseObject == null)
        {
            Debug.Log("No 'smoulderingCorpseObject' on " + transform.name, gameObject);
        }
        else if (hasDotEffect)
        {
            GameObject smouldering = Instantiate(smoulderingCorpseObject, transform.position + new Vector3(0, 2, 0), Quaternion.identity);
            smouldering.transform.SetParent(transform);
        }

        gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.Death);

        // The collider stays on for one second after death.
        StartCoroutine(ColliderDisableDelay());
    }

    private IEnumerator ColliderDisableDelay()
    {
        yield return new WaitForSeconds(1);

        if (col != null)
        {
            col.enabled = false;
        }
    }

    /// <summary>
    /// Sets only alive and Health, restoring Health to MaxHealth.
    /// </summary>
    public virtual void OnRespawn()
    {
        alive = true;
        Health = MaxHealth;
    }

    public virtual void OnKilled(GameCharacter _gameCharKilled)
    {
    }
    /// <summary>
    /// OnDead stops this coroutine when it is set, so a pending kill sound is dropped when this
    /// character dies first.
    /// </summary>
    [HideInInspector] public Coroutine killCoroutine;
    /// <summary>
    /// Plays the kill clip half a second after being started.
    /// </summary>
    public IEnumerator KillRoutine()
    {
        yield return new WaitForSeconds(.5f);

        gameCharacterAudio.PlayAudio(GameCharacterAudio.Clip.Kill);
    }
    [HideInInspector] public bool experienceToMaster = false;
    [HideInInspector] public bool thisExperienceToMaster = false;
    public virtual void OnExperience(GameCharacter _gameCharKilled)
    {
    }

    public virtual void OnEquip(Item _item)
    {
    }

    /// <summary>
    /// Heals only a living, damaged character by a positive amount. The text shows the requested
    /// amount, not what fits: at 95 of 100, a heal of 10 shows +10hp and adds 5. The heal effect
    /// object is spawned only when none is present.
    /// </summary>
    public virtual void OnHeal(int heal, bool useEffect = true)
    {
        if (Health > 0)
        {
            if (heal > 0)
            {
                if (Health != MaxHealth)
                {
                    if (GameCharacterEffectAtlas.instance != null)
                    {
                        AttackEffect(ref curHealEffect, GameCharacterEffectAtlas.instance.GetHeal());
                    }
                    OnCombatHealText("+" + (heal) + "hp");

                    Health = Mathf.Clamp(Health += heal, 0, MaxHealth);
                }
            }
        }
    }

    /// <summary>
    /// Stops the burn, poison and cold coroutines, clears their state and ends daze's slow, then
    /// restores full speed and clears the cold attack slow. Later status calls start fresh
    /// coroutines because the routine fields are nulled.
    /// </summary>
    public virtual void OnCleanse()
    {
        if (burnRoutine != null)
        {
            StopCoroutine(burnRoutine);
        }
        burnRoutine = null;
        burnDots.Clear();
        if (curBurnEffect != null)
        {
            Destroy(curBurnEffect);
        }
        maxBurnStack = 0;

        if (poisonRoutine != null)
        {
            StopCoroutine(poisonRoutine);
        }
        poisonRoutine = null;
        poisonDots.Clear();
        if (curPoisonEffect != null)
        {
            Destroy(curPoisonEffect);
        }
        maxPoisonStack = 0;

        if (coldRoutine != null)
        {
            StopCoroutine(coldRoutine);
        }
        coldRoutine = null;
        coldDots.Clear();
        if (curColdEffect != null)
        {
            Destroy(curColdEffect);
        }
        baseMoveSpeedRate = 1;
        coldSpeedRateReduction = 0;
        AttackSpeedSlow = 0;

        if (dazeRoutine != null)
        {
            StopCoroutine(dazeRoutine);
        }
        dazeRoutine = null;
        dazeSpeedRateReduction = 0;

        baseMoveSpeedRate = 1;

        MoveStatsUpdated();
    }

    /// <summary>
    /// Heal amounts come from a float Random.Range truncated to int. With x 2 and y 4 the draw runs
    /// from 2 to 5, giving 2, 3 or 4, and 5 only on an exact top draw.
    /// </summary>
    public virtual void OnHealthRegenUpdate()
    {
        if (HealthRegenMaxMin == Vector2.zero)
        {
            return;
        }

        curHealthRegenTime -= Time.deltaTime;
        if (curHealthRegenTime <= 0)
        {
            curHealthRegenTime = HealthRegenRate;
            OnHeal((int)Random.Range(HealthRegenMaxMin.x, HealthRegenMaxMin.y + 1), true);
        }
    }

    /// <summary>
    /// stunChance is a percent: 30 stuns on rolls 1 to 30.
    /// </summary>
    private void Stun(float duration, int stunChance)
    {
        int rng = Random.Range(1, 101);
        if (rng <= stunChance)
        {
            OnStun(duration);
        }
    }
    /// <summary>
    /// Stuns do not stack past 3 seconds; a new stun adds only what exceeds the time left. Example:
    /// with 1 second left, a new 2.5 adds 1.5 for 2.5 in total, and a new 0.5 adds nothing.
    /// </summary>
    public virtual void OnStun(float stunDuration)
    {
        stunDuration = Mathf.Clamp(stunDuration - curStunDuration, 0, 3f);
        curStunDuration = Mathf.Clamp(curStunDuration + stunDuration, 0, 3f);

        // && binds tighter than ||, so this runs for a positive duration on an unstunned
        // character, or whenever no stun effect object exists.
        if (curStunDuration > 0 && !Stunned || curStunEffect == null)
        {
            Stunned = true;
            AddEffect(ref curStunEffect, AttackEffectType.Stun);
        }
    }

    public virtual void OnStunComplete()
    {
    }

    /// <summary>
    /// When the timer crosses zero the effect is destroyed, Stunned is cleared and OnStunComplete
    /// is called once.
    /// </summary>
    private void StunUpdate()
    {
        if (curStunDuration > 0)
        {
            curStunDuration -= Time.deltaTime;
            if (curStunDuration <= 0)
            {
                if (curStunEffect != null)
                {
                    Destroy(curStunEffect);
                }
                Stunned = false;
                OnStunComplete();
            }
        }
    }

    /// <summary>
    /// Non-positive durations are ignored; a positive one replaces any time left instead of adding
    /// to it.
    /// </summary>
    public void OnDisable(float duration)
    {
        if (duration > 0)
        {
            Disabled = true;
            curDisableDuration = duration;
        }
    }

    private void DisableUpdate()
    {
        if (curDisableDuration > 0)
        {
            curDisableDuration -= Time.deltaTime;
            if (curDisableDuration <= 0)
            {
                Disabled = false;
            }
        }
    }

    /// <summary>
    /// Chains up to ten rolls; each success adds another copy of base damage and the first failure
    /// stops the chain. Example: critChance 50 and damage 10 with rolls hit, hit, miss give 30. The
    /// most is 11 times base. Returns whether any roll succeeded.
    /// </summary>
    public virtual bool OnCritical(int critChance, int _dmg, out int totalDamage)
    {
        bool criticalHit = false;

        totalDamage = _dmg;

        for (int i = 0; i < 10; i++)
        {
            int rng = Random.Range(1, 101);
            if (rng <= critChance)
            {
                criticalHit = true;
                totalDamage += _dmg;
            }
            else
            {
                break;
            }
        }
        return criticalHit;
    }

    /// <summary>
    /// Shows the shock effect and plays its sound only for a positive level; the piercing from
    /// shock is added separately in OnDamage.
    /// </summary>
    public virtual int OnShock(int level)
    {
        if (level > 0)
        {
            AddEffect(ref curShockEffect, AttackEffectType.Shock);
            gameCharacterAudio.PlayAudio(AttackType.Shock);
        }

        return level;
    }

    /// <summary>
    /// Hook for how a Piercing effect's level becomes piercing points; here the level passes
    /// through unchanged.
    /// </summary>
    public virtual int OnPiercing(int level)
    {
        return level;
    }

    /// <summary>
    /// The rate is capped at 40 percent and the heal is at least 1. Example: 7 damage at 50 percent
    /// uses 0.4, so ceil(2.8) = 3.
    /// </summary>
    public virtual void OnLifeSteal(int damage, int rate)
    {
        float lifeStealPercentageRate = rate * .01f;
        lifeStealPercentageRate = Mathf.Clamp(lifeStealPercentageRate, 0, .4f);
        int lifeStealAmount = Mathf.Clamp(Mathf.CeilToInt(damage * lifeStealPercentageRate), 1, 99999);
        OnHeal(lifeStealAmount, true);
    }



    /// <summary>
    /// Same top-up rule as OnStun, with its own 3 second cap; SilenceUpdate turns the remaining
    /// time into the Silenced flag.
    /// </summary>
    public virtual void OnSilence(float silenceDuration)
    {
        silenceDuration = Mathf.Clamp(silenceDuration - silenceTime, 0, 3f);
        silenceTime = Mathf.Clamp(silenceTime + silenceDuration, 0, 3f);
    }

    private void SilenceUpdate()
    {
        if (silenceTime > 0)
        {
            silenceTime -= Time.deltaTime;

            if (!Silenced)
            {
                Silenced = true;
            }
        }
        else
        {
            if (Silenced)
            {
                Silenced = false;
            }
        }
    }

    /// <summary>
    /// Replaces the rigidbody's velocity and sets drag to 5 so the push fades; a Rigidbody2D must
    /// be on this object.
    /// </summary>
    public virtual void OnKnockBack(float force, Vector3 direction)
    {
        if(direction == Vector3.zero)
        {
            return;
        }

        direction = direction.normalized;
        Rigidbody2D rg = GetComponent<Rigidbody2D>();
        rg.drag = 5f;
        rg.velocity = direction * force;
    }

    /// <summary>
    /// Adds stacks for this attacker, capped at 8 per entry, spawns the cold effect once and
    /// applies the move slow immediately at 5 percent per stack.
    /// </summary>
    public virtual void OnCold(int coldCount, GameCharacter attackerChar)
    {
        if (coldCount > 0)
        {
            // add dot 
            AddDamageOverTime(coldDots, attackerChar, 8, coldTickRate, coldCount);

            AddEffect(ref curColdEffect, AttackEffectType.Cold);
            // Only coldDots[0] sets the slow; entries from other attackers do not add to it.
            coldSpeedRateReduction = coldDots[0].dotCount * coldDotRate;
            baseMoveSpeedRate = 1 - (dazeSpeedRateReduction + coldSpeedRateReduction);
            MoveStatsUpdated();

            if (coldRoutine == null)
            {
                coldRoutine = StartCoroutine(ColdUpdate());
            }
        }
    }

    /// <summary>
    /// Each second the first entry reapplies its move and attack slow and then loses one stack.
    /// Example from 3 stacks: the ticks apply 15, 10, then 5 percent; on the third tick the count
    /// reaches 0, the whole list is cleared and the slows reset. After death the loop ends and all
    /// cold state is cleared.
    /// </summary>
    private IEnumerator ColdUpdate()
    {
        while (alive)
        {
            if (coldDots.Count > 0)
            {
                coldDots[0].timer -= Time.deltaTime;
                if (coldDots[0].timer <= 0)
                {
                    coldSpeedRateReduction = coldDots[0].dotCount * coldDotRate;
                    baseMoveSpeedRate = 1 - (dazeSpeedRateReduction + coldSpeedRateReduction);
                    // Five attack-speed points per stack, matching the 5 percent move slow.
                    AttackSpeedSlow = (int)(coldDots[0].dotCount * coldDotRate * 100);
                    MoveStatsUpdated();
                    coldDots[0].timer = coldTickRate;
                    coldDots[0].dotCount = Mathf.Clamp(coldDots[0].dotCount -= 1, 0, 10000);

                    if (coldDots[0].dotCount == 0)
                    {
                        coldDots.Clear();
                        if (curColdEffect != null)
                        {
                            Destroy(curColdEffect);
                        }
                        coldSpeedRateReduction = 0;
                        baseMoveSpeedRate = 1 - (dazeSpeedRateReduction + coldSpeedRateReduction);
                        AttackSpeedSlow = 0;
                        MoveStatsUpdated();
                    }
                }
            }
            // Yields until after the next physics step, then loops and checks alive again.
            yield return new WaitForFixedUpdate();
        }

        coldRoutine = null;
        coldDots.Clear();
        if (curColdEffect != null)
        {
            Destroy(curColdEffect);
        }
        coldSpeedRateReduction = 0;
        baseMoveSpeedRate = 1 - (dazeSpeedRateReduction + coldSpeedRateReduction);
        AttackSpeedSlow = 0;
        MoveStatsUpdated();
    }

    /// <summary>
    /// rate is a 0 to 1 probability, unlike the percent chances elsewhere. A successful daze sets a
    /// fixed 40 percent slow and replaces the remaining duration instead of adding to it.
    /// </summary>
    public virtual void OnDaze(float rate, float duration)
    {
        float rng = Random.Range(0, 1f);

        if (rng > rate)
        {
            return;
        }

        if (duration > 0)
        {
            AddEffect(ref curDazeEffect, AttackEffectType.Daze);

            curDazeDuration = duration;
            dazeSpeedRateReduction = 0.4f;
            baseMoveSpeedRate = 1 - (dazeSpeedRateReduction + coldSpeedRateReduction);
            MoveStatsUpdated();

            if (dazeRoutine == null)
            {
                dazeRoutine = StartCoroutine(DazeUpdate());
            }
        }
    }

    /// <summary>
    /// Counts the duration down and lifts the slow at zero, but keeps running until death, so later
    /// dazes reuse this routine. Only then is the effect object destroyed and the routine field
    /// cleared.
    /// </summary>
    private IEnumerator DazeUpdate()
    {
        while (alive)
        {
            if (curDazeDuration > 0)
            {
                curDazeDuration -= Time.deltaTime;
                if (curDazeDuration <= 0)
                {
                    dazeSpeedRateReduction = 0;
                    baseMoveSpeedRate = 1 - (dazeSpeedRateReduction + coldSpeedRateReduction);
                    MoveStatsUpdated();
                }
            }
            yield return new WaitForFixedUpdate();
        }
        dazeRoutine = null;
        if (curDazeEffect != null)
        {
            Destroy(curDazeEffect);
        }
        dazeSpeedRateReduction = 0;
        baseMoveSpeedRate = 1 - (dazeSpeedRateReduction + coldSpeedRateReduction);
        MoveStatsUpdated();
    }

    /// <summary>
    /// Admits stacks up to maxPoisonStack, which grows to the largest count seen, doubled for
    /// player attackers. The room left subtracts the number of entries, one per attacker, not the
    /// stacks they hold. Example: a player's poison 3 with no entries sets the cap to 6 and admits
    /// 3; a second hit of 3 meets a limit of 5 and still admits 3.
    /// </summary>
    public virtual void OnPoison(int poisonCount, GameCharacter attackerChar)
    {
        if (attackerChar != null)
        {
            if (attackerChar.CharacterType == GameCharacterType.Player)
            {
                if (poisonCount * 2 > maxPoisonStack)
                {
                    maxPoisonStack = poisonCount * 2;
                }

                poisonCount = Mathf.Clamp(poisonCount, 0, maxPoisonStack - poisonDots.Count);
            }
            else
            {
                if (poisonCount > maxPoisonStack)
                {
                    maxPoisonStack = poisonCount;
                }

                poisonCount = Mathf.Clamp(poisonCount, 0, maxPoisonStack - poisonDots.Count);
            }
        }
        else
        {
            if (poisonCount > maxPoisonStack)
            {
                maxPoisonStack = poisonCount;
            }

            poisonCount = Mathf.Clamp(poisonCount, 0, maxPoisonStack - poisonDots.Count);
        }


        if (poisonCount > 0)
        {
            // Stacks from the same attacker merge into one entry capped at 8.
            AddDamageOverTime(poisonDots, attackerChar, 8, poisonTickRate, poisonCount);

            AddEffect(ref curPoisonEffect, AttackEffectType.Poison);

            if (poisonRoutine == null)
            {
                poisonRoutine = StartCoroutine(PoisonUpdate());
            }
        }
    }

    /// <summary>
    /// Every entry keeps its own timer. On a tick each stack rolls 1 to 20 and deals 2 on a 3 or
    /// more (90 percent), with no armour roll, so 4 stacks deal up to 8. Each tick removes one
    /// stack and an empty entry is dropped. When no entries remain, the effect is removed and the
    /// cap resets.
    /// </summary>
    private IEnumerator PoisonUpdate()
    {
        while (alive)
        {
            if (poisonDots.Count > 0)
            {
                List<DamageOverTime> removeList = new List<DamageOverTime>();
                for (int i = 0; i < poisonDots.Count; i++)
                {
                    poisonDots[i].timer -= Time.deltaTime;
                    if (poisonDots[i].timer <= 0)
                    {
                        int poisonDmg = 0;
                        for (int j = 0; j < poisonDots[i].dotCount; j++)
                        {
                            int rng = Random.Range(1, 21);
                            if(rng >= 3)
                            {
                                poisonDmg += 2;
                            }
                        }

                        if(poisonDmg <= 0)
                        {
                            OnCombatMessage("Resist");
                        }
                        else
                        {
                            OnCombatDamageText(string.Empty + poisonDmg, AttackType.Poison);
                            DealDamage(poisonDmg, poisonDots[i].attackerChar, transform.position);
                            gameCharacterAudio.PlayAudio(AttackType.Poison);
                        }

                        poisonDots[i].dotCount -= 1;
                        if (poisonDots[i].dotCount <= 0)
                        {
                            removeList.Add(poisonDots[i]);
                        }
                        else
                        {
                            poisonDots[i].timer = poisonTickRate;
                        }
                    }
                }

                // Finished entries are removed after the loop so indices stay valid while
                // iterating.
                poisonDots = poisonDots.Except(removeList).ToList();

                if (poisonDots.Count == 0)
                {
                    if (curPoisonEffect != null)
                    {
                        Destroy(curPoisonEffect);
                    }
                    maxPoisonStack = 0;
                }
            }
            yield return new WaitForFixedUpdate();
        }
        // Reached after death: clears all poison state.
        if (poisonRoutine != null)
        {
            StopCoroutine(poisonRoutine);
        }
        poisonRoutine = null;
        poisonDots.Clear();
        if (curPoisonEffect != null)
        {
            Destroy(curPoisonEffect);
        }
        maxPoisonStack = 0;
    }

    /// <summary>
    /// Same admission rule as OnPoison, with its own cap and list.
    /// </summary>
    public virtual void OnBurn(int burnCount, GameCharacter attackerChar)
    {
        if (attackerChar != null)
        {
            if (attackerChar.CharacterType == GameCharacterType.Player)
            {
                if (burnCount * 2 > maxBurnStack)
                {
                    maxBurnStack = burnCount * 2;
                }

                burnCount = Mathf.Clamp(burnCount, 0, maxBurnStack - burnDots.Count);
            }
            else
            {
                if (burnCount > maxBurnStack)
                {
                    maxBurnStack = burnCount;
                }

                burnCount = Mathf.Clamp(burnCount, 0, maxBurnStack - burnDots.Count);
            }
        }
        else
        {
            if (burnCount > maxBurnStack)
            {
                maxBurnStack = burnCount;
            }

            burnCount = Mathf.Clamp(burnCount, 0, maxBurnStack - burnDots.Count);
        }

        if (burnCount > 0)
        {
            AddDamageOverTime(burnDots, attackerChar, 8, burnTickRate, burnCount);

            AddEffect(ref curBurnEffect, AttackEffectType.Fire);
            if (burnRoutine == null)
            {
                burnRoutine = StartCoroutine(BurnUpdate());
            }
        }
    }

    /// <summary>
    /// Burn ticks every 1.5 seconds. Damage is two points per stack passed through ArmourReduction
    /// with no piercing, so armour thins burn but not poison. Example: 3 stacks give 6 points
    /// rolled against armour.
    /// </summary>
    private IEnumerator BurnUpdate()
    {
        while (alive)
        {
            if (burnDots.Count > 0)
            {
                List<DamageOverTime> removeList = new List<DamageOverTime>();
                for (int i = 0; i < burnDots.Count; i++)
                {
                    burnDots[i].timer -= Time.deltaTime;
                    if (burnDots[i].timer <= 0)
                    {
                        int burnDmg = ArmourReduction(burnDots[i].dotCount * 2, 0, true);
                        
                        if(burnDmg <= 0)
                        {
                            OnCombatMessage("Resist");
                        }
                        else
                        {
                            OnCombatDamageText(string.Empty + burnDmg, AttackType.Fire);
                            DealDamage(burnDmg, burnDots[i].attackerChar, transform.position);
                            gameCharacterAudio.PlayAudio(AttackType.Fire);
                        }

                        burnDots[i].dotCount -= 1;
                        if (burnDots[i].dotCount <= 0)
                        {
                            removeList.Add(burnDots[i]);
                        }
                        else
                        {
                            burnDots[i].timer = burnTickRate;
                        }
                    }
                }

                // Finished entries are removed after the loop so indices stay valid while
                // iterating.
                for (int i = 0; i < removeList.Count; i++)
                {
                    burnDots.Remove(removeList[i]);
                }
                if (burnDots.Count == 0)
                {
                    if (curBurnEffect != null)
                    {
                        Destroy(curBurnEffect);
                    }
                    maxBurnStack = 0;
                }

            }
            yield return new WaitForFixedUpdate();
        }
        // Reached after death: clears all burn state.
        if (burnRoutine != null)
        {
            StopCoroutine(burnRoutine);
        }
        burnRoutine = null;
        burnDots.Clear();
        if (curBurnEffect != null)
        {
            Destroy(curBurnEffect);
        }
        maxBurnStack = 0;
    }

    /// <summary>
    /// Entries are keyed by attacker reference, and all null-attacker sources share one entry. An
    /// existing entry adds stacks up to dotCap and keeps its timer; a new entry is capped at 8 and
    /// first ticks after a full tickRate.
    /// </summary>
    private void AddDamageOverTime(List<DamageOverTime> dotList, GameCharacter attackerChar, int dotCap, float tickRate, int dotCount)
    {
        // FirstOrDefault yields null when no entry matches, and IndexOf then returns -1 because
        // the list holds no null entries.
        int index = dotList.IndexOf(dotList.Where(obj => obj.attackerChar == attackerChar).FirstOrDefault());
        if (index != -1)
        {
            dotList[index].dotCount = Mathf.Clamp(dotList[index].dotCount += dotCount, 0, dotCap);
        }
        else
        {
            dotList.Add(new DamageOverTime()
            {
                dotCount = Mathf.Clamp(dotCount, 0, 8),
                attackerChar = attackerChar,
                timer = tickRate
            });
        }
    }

    /// <summary>
    /// Spawns a status effect object only when none is tracked, parented to this character so it
    /// follows and is destroyed with it. Stun appears at stunTransform and everything else at the
    /// center. Without the atlas nothing spawns and the reference stays null.
    /// </summary>
    public void AddEffect(ref GameObject curEffectObj, AttackEffectType attackEffect)
    {
        if (curEffectObj == null)
        {
            if (GameCharacterEffectAtlas.instance != null)
            {
                Vector3 pos = characterCenterTransform.position;
                if (attackEffect == AttackEffectType.Stun)
                {
                    pos = stunTransform.position;
                }
                GameObject effectObj = Instantiate(GameCharacterEffectAtlas.instance.GetAttackEffectObj(attackEffect), pos, Quaternion.identity);
                effectObj.transform.SetParent(transform);
                curEffectObj = effectObj;
            }
        }
    }

    /// <summary>
    /// Same single-instance rule with a prefab supplied by the caller; OnHeal uses it for the heal
    /// effect.
    /// </summary>
    public void AttackEffect(ref GameObject curEffectObj, GameObject effectPrefab)
    {
        if (curEffectObj == null)
        {
            Vector3 pos = characterCenterTransform.position;
            GameObject effectObj = Instantiate(effectPrefab, pos, Quaternion.identity);
            effectObj.transform.SetParent(transform);
            curEffectObj = effectObj;
        }
    }

    /// <summary>
    /// Builds the attack effects implied by this character's own stats; zero or negative stats add
    /// nothing, so a character with none returns an empty array.
    /// </summary>
    public AttackEffect[] GetCharacterAttackEffects()
    {
        List<AttackEffect> ees = new List<AttackEffect>();

        if(Piercing > 0)
        {
            ees.Add(new AttackEffect() { effectType = AttackEffectType.Piercing, level = Piercing });
        }

        if(CriticalChance > 0)
        {
            ees.Add(new AttackEffect() { effectType = AttackEffectType.Critical, inflictRate = CriticalChance });
        }
        if (IncMonsterDamage > 0)
        {
            ees.Add(new AttackEffect() { effectType = AttackEffectType.IncMonsterDamage, level = IncMonsterDamage });
        }
       

        return ees.ToArray();
    }

    /// <summary>
    /// Creates a NavPoints parent at the feet with one child per direction index 0 to 3, each
    /// offset 10 units along DirectionHelper's point for that direction.
    /// </summary>
    private void SetUpNavigatingPoints()
    {
        GameObject parentGo = new GameObject("NavPoints");
        parentGo.transform.parent = characterFeetTransform;
        parentGo.transform.localPosition = Vector3.zero;

        for (int i = 0; i < 4; i++)
        {
            Direction direction = DirectionHelper.IndexToDirection(i);
            GameObject go = new GameObject("NavPoint_" + direction);
            GizmoTransform gt = go.AddComponent<GizmoTransform>();
            gt.gizmoSize = .5f;
            go.transform.parent = parentGo.transform;
            go.transform.localPosition = DirectionHelper.DirectionToPoint(direction) * navPointOffset;
            navigatingTransforms[i] = go.transform;
        }
    }

    /// <summary>
    /// A point is usable when the cast toward it reaches the point, or when it reports no blocking
    /// hit at all (false with a zero hit position). The previous choice is dropped when others
    /// remain, then one is picked at random. With none, the feet transform is returned, and
    /// IsNavPointAvailable treats it as unavailable.
    /// </summary>
    public Transform GetAvailableNavPoint()
    {
        List<Transform> values = new List<Transform>();

        for (int i = 0; i < navigatingTransforms.Length; i++)
        {
            Vector3 hitPos = Vector3.zero;
            bool inLos = InLineOfSight(characterFeetTransform.position, navigatingTransforms[i].gameObject, navPointLayerMask, out hitPos);
            if(!inLos && hitPos == Vector3.zero || inLos)
            {
                // Green marks a usable point; red runs to the blocking hit. Both are shown for one
                // second in the scene view.
                Debug.DrawLine(characterFeetTransform.position, navigatingTransforms[i].position, Color.green, 1f);
                values.Add(navigatingTransforms[i]);
            }
            else
            {
                Debug.DrawLine(characterFeetTransform.position, hitPos, Color.red, 1f);
            }
        }


        if (prevNavTransform != null)
        {
            if (values.Count > 1)
            {
                if (values.Contains(prevNavTransform))
                {
                    values.Remove(prevNavTransform);
                }
            }
        }


        if (values.Count > 0)
        {
            Transform newNavTransform = values[Random.Range(0, values.Count)];
            prevNavTransform = newNavTransform;
            return newNavTransform;
        }

        return characterFeetTransform;
    }

    public bool IsNavPointAvailable(Transform navPoint)
    {
        if(navPoint == characterFeetTransform)
        {
            return false;
        }

        Vector3 hitPos = Vector3.zero;
        bool inLos = InLineOfSight(characterFeetTransform.position, navPoint.gameObject, navPointLayerMask, out hitPos);
        if (!inLos && hitPos == Vector3.zero || inLos)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Convenience overload that discards the hit position.
    /// </summary>
    public static bool InLineOfSight(Vector3 castPoint, GameObject tarObj, LayerMask losLayerMask, bool circleCast = true)
    {
        Vector3 hitPos = Vector3.zero;
        return InLineOfSight(castPoint, tarObj, losLayerMask, out hitPos, circleCast);
    }

    /// <summary>
    /// Casts from castPoint toward the target, aiming at its center when it is a GameCharacter.
    /// Hits are sorted nearest first and filtered by FieldOfViewCheck; the first Block-tagged
    /// collider returns false with its point, and the target's own collider returns true. If
    /// neither is met it returns false with a zero hitPos, which the nav point checks read as an
    /// unobstructed path.
    /// </summary>
    public static bool InLineOfSight(Vector3 castPoint, GameObject tarObj, LayerMask losLayerMask, out Vector3 hitPos, bool circleCast = true)
    {
        Vector3 directionPos = tarObj.transform.position;
        GameCharacter tarGameChar = tarObj.GetComponent<GameCharacter>();
        if (tarGameChar != null)
        {
            directionPos = tarGameChar.characterCenterTransform.position;
        }

        RaycastHit2D[] hits = new RaycastHit2D[0];
        if (circleCast)
        {
            // A circle of radius 6 sweeps a wide path, so nearby blockers can stop the cast even
            // when the center line is clear.
            hits = Physics2D.CircleCastAll(castPoint, 6, directionPos - castPoint, Vector3.Distance(castPoint, directionPos), losLayerMask);
        }
        else
        {
            hits = Physics2D.RaycastAll(castPoint, directionPos - castPoint, Vector3.Distance(castPoint, directionPos), losLayerMask);
        }

        if (hits.Length > 0)
        {
            hits = SortByDistanceHitPoints(hits, castPoint);
            hits = FieldOfViewCheck(hits, tarObj, castPoint);
            for (int i = 0; i < hits.Length; i++)
            {
                if (hits[i].collider.tag == "Block")
                {
                    hitPos = hits[i].point;
                    return false;
                }
                if (hits[i].collider.gameObject == tarObj)
                {
                    hitPos = hits[i].point;
                    return true;
                }
            }
        }

        hitPos = Vector3.zero;
        return false;
    }

    /// <summary>
    /// Collider objects in the same order as the hits.
    /// </summary>
    public static GameObject[] GetHitColliderObjects(RaycastHit2D[] hits)
    {
        GameObject[] losObjects = new GameObject[hits.Length];
        for (int i = 0; i < losObjects.Length; i++)
        {
            losObjects[i] = hits[i].collider.gameObject;
        }

        return losObjects;
    }

    /// <summary>
    /// Selection sort by the distance from castPoint to each hit point. Each pass takes the nearest
    /// remaining hit, and ties keep the earlier one; the work grows with the square of the hit
    /// count.
    /// </summary>
    public static RaycastHit2D[] SortByDistanceHitPoints(RaycastHit2D[] hits, Vector3 castPoint)
    {
        List<float> objDistList = new List<float>();
        List<int> objDistIndexList = new List<int>();
        for (int i = 0; i < hits.Length; i++)
        {
            objDistList.Add(Vector2.Distance(castPoint, hits[i].point));
            objDistIndexList.Add(i);
        }

        List<RaycastHit2D> sortedList = new List<RaycastHit2D>();

        float dist = 0;
        for (int i = 0; i < hits.Length; i++)
        {
            float smallestRange = 0;
            int smallestRangeIndex = 0;
            bool first = false;
            for (int j = 0; j < objDistList.Count; j++)
            {
                if (i == 0)
                {
                    if (objDistList[j] < smallestRange || first == false)
                    {
                        first = true;
                        dist = smallestRange = objDistList[j];
                        smallestRangeIndex = j;
                    }
                }
                else
                {
                    if (objDistList[j] < smallestRange || first == false)
                    {
                        first = true;
                        dist = smallestRange = objDistList[j];
                        smallestRangeIndex = j;
                    }
                }
            }
            sortedList.Add(hits[objDistIndexList[smallestRangeIndex]]);
            objDistList.RemoveAt(smallestRangeIndex);
            objDistIndexList.RemoveAt(smallestRangeIndex);
        }

        return sortedList.ToArray();
    }

    /// <summary>
    /// Sorts by each collider's transform position, which can give a different order from the hit
    /// points.
    /// </summary>
    public static GameObject[] SortByDistance(RaycastHit2D[] hits, Vector3 castPoint)
    {
        GameObject[] objs = new GameObject[hits.Length];
        for (int i = 0; i < hits.Length; i++)
        {
            objs[i] = hits[i].collider.gameObject;
        }

        return SortByDistance(objs, castPoint);
    }

    /// <summary>
    /// Same selection sort, measured to transform positions.
    /// </summary>
    public static GameObject[] SortByDistance(GameObject[] objectList, Vector3 castPoint)
    {
        List<float> objDistList = new List<float>();
        List<int> objDistIndexList = new List<int>();
        for (int i = 0; i < objectList.Length; i++)
        {
            objDistList.Add(Vector2.Distance(castPoint, objectList[i].transform.position));
            objDistIndexList.Add(i);
        }

        List<GameObject> sortedList = new List<GameObject>();

        float dist = 0;
        for (int i = 0; i < objectList.Length; i++)
        {
            float smallestRange = 0;
            int smallestRangeIndex = 0;
            bool first = false;
            for (int j = 0; j < objDistList.Count; j++)
            {
                if (i == 0)
                {
                    if (objDistList[j] < smallestRange || first == false)
                    {
                        first = true;
                        dist = smallestRange = objDistList[j];
                        smallestRangeIndex = j;
                    }
                }
                else
                {
                    if (objDistList[j] < smallestRange || first == false)
                    {
                        first = true;
                        dist = smallestRange = objDistList[j];
                        smallestRangeIndex = j;
                    }
                }
            }
            sortedList.Add(objectList[objDistIndexList[smallestRangeIndex]]);
            objDistList.RemoveAt(smallestRangeIndex);
            objDistIndexList.RemoveAt(smallestRangeIndex);
        }

        return sortedList.ToArray();
    }

    /// <summary>
    /// Keeps hits whose direction from castPoint is within 45 degrees of the target's direction,
    /// both measured as unsigned angles from straight up. Vector2.Angle ignores which side of the
    /// vertical a vector lies on: for a target due east (90 degrees) a hit due west also gives 90
    /// and is kept, while a hit due north gives 180 and is dropped.
    /// </summary>
    private static RaycastHit2D[] FieldOfViewCheck(RaycastHit2D[] hits, GameObject tarObj, Vector3 castPoint)
    {
        float viewAngle = 45;
        Vector3 dirVec = castPoint - tarObj.transform.position;
        float baseDirVecAngle = Vector2.Angle(dirVec, Vector2.up);

        List<RaycastHit2D> newHits = new List<RaycastHit2D>();
        for (int i = 0; i < hits.Length; i++)
        {
            dirVec = (Vector2)castPoint - hits[i].point;
            float dirVecAngle = Vector2.Angle(dirVec, Vector2.up);

            if (Mathf.Abs(baseDirVecAngle - dirVecAngle) <= viewAngle)
            {
                newHits.Add(hits[i]);
            }
        }
        return newHits.ToArray();
    }
}
