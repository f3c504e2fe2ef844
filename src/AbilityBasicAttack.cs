/*
 * Basic attack ability. CastAbility checks CanCast, starts the cooldown and runs a coroutine. The
 * coroutine plays the attack sound and arm animation, spawns the attack through the virtual
 * InstantiateAttackPrefab hook, and keeps playerHero.abilityInProgress true for the attack
 * animation's time. Initiate must run first, because the coroutine reads playerHero.
 */
using System.Collections;
using UnityEngine;

public class AbilityBasicAttack : Ability {

    [HideInInspector]
    public PlayerHero playerHero;

    public GameObject attackPrefab;
    public AudioClip fxAttack;

    float attackTime;

    public override string abilityName
    {
        get
        {
            return "Basic Attack";
        }
    }

    public override string shortDescription
    {
        get
        {
            return "No description set.";
        }
    }

    public override string description
    {
        get
        {
            return "No description set.";
        }
    }
    
    /// <summary>
    /// Wraps the damage line in a rich-text colour tag built from the hex of textColour; this
    /// version does not use the level and hero arguments.
    /// </summary>
    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour) {
        string hexColor = ColourHelper.ColorToHex((Color32)textColour);

        string builtLongDescription = description + "\n\n<color=#" + hexColor + ">Damage: not set</color>";
        return builtLongDescription;
    }

    public override void Initiate(PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
    }

    public override bool CastAbility()
    {
        if (!CanCast)
        {
            return false;
        }
        // Returns true as soon as the attack coroutine starts; it does not wait for the attack to
        // finish.
        curCoolDown = coolDown;
        Attack();
        return true;
    }

    void Attack()
    {
        StartCoroutine(AttackRoutine());
    }

    IEnumerator AttackRoutine()
    {
        playerHero.abilityInProgress = true;
        attackTime = playerHero.playerAnimator.animations.attack1Animation.GetCurrentAnimationTime();

        AudioSourceManager.instance.PlayAudio(fxAttack, AudioSourceManager.MixerType.FX);
        playerHero.playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Attack1, GameCharacterAnimator.AnimationType.Arm);

        InstantiateAttackPrefab();
        yield return new WaitForSeconds(attackTime);
        playerHero.abilityInProgress = false;

    }

    /// <summary>
    /// The base version spawns nothing; the melee and projectile subclasses override it.
    /// </summary>
    public virtual void InstantiateAttackPrefab() { }
    

}
