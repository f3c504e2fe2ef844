/*
 * Basic attack for the Cosmos hero. When CanCast allows it, the attack starts the cooldown, plays
 * a sound and the Attack1 animation, and spawns attackPrefab 10 units ahead of the hero in its
 * facing direction. The hero's passive, items, and character and item effects then modify the
 * attack. Finally it is initialised with the hero's damage and team. Initiate must run before any
 * cast, because Attack reads the hero and the AudioSource that Initiate stores.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(AudioSource))]
public class AbilityBasicAttackCosmos : Ability 
{
    PlayerHero playerHero;

    public GameObject attackPrefab;

    AudioSource audioSource;
    public AudioClip fxAttack;

    public override string abilityName
    {
        get { return "Cosmos Attack"; }
    }
    public override string shortDescription
    {
        get { return "No description set."; }
    }
    public override string description
    {
        get { return "No description set."; }
    }


    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        //Get message colour
        string colorString = ColourHelper.ColorToHex(textColour);

        return description + "\n\n<color=#" + colorString + ">Damage: not set</color>";
    }

    public override void Initiate(PlayerHero _playerHero,int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;

        // The AudioSource is guaranteed by RequireComponent, so this lookup finds the one on this
        // object.
        audioSource = GetComponent<AudioSource>();
    }

    public override bool CastAbility()
    {
        if (!CanCast)
        {
            return false;
        }

        // The cooldown starts only after CanCast passes, so a refused cast leaves it untouched.
        curCoolDown = coolDown;

        Attack();
        return true;
    }

    void Attack()
    {
        audioSource.PlayOneShot(fxAttack);

        playerHero.playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Attack1, GameCharacterAnimator.AnimationType.Whole, null);

        // The flag is set and cleared inside this one synchronous call, so it is true only while
        // Attack runs.
        playerHero.abilityInProgress = true;


        Vector2 dirPoint = DirectionHelper.DirectionToPoint(playerHero.FacingDirection);
        Vector3 attackRot = Vector3.zero;

        // The spawn point is the facing direction point scaled by 10. For example, a point of
        // (1,0) places the attack 10 units to the right of the hero. The rotation is always
        // identity because attackRot stays zero.
        GameObject attackObj = Instantiate(attackPrefab, playerHero.transform.position +((Vector3)dirPoint * 10f), Quaternion.Euler(attackRot));
        AttackBase attack = attackObj.GetComponent<AttackBase>();

        //Passive
        if (playerHero.passiveAbility.passiveType == AbilityPassive.PassiveType.Attack)
        {
            // The passive gets the attack before items and effects are added, and before
            // Initialise.
            playerHero.passiveAbility.ApplyPassiveAttack(attack);
        }

        playerHero.ActivateAttackItems(attack);


        //Now add attack effects from character
        attack.attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
        attack.attackEffects.AddRange(playerHero.GetItemAttackEffects());
        // Effects are added straight into attack.attackEffects above, and null is passed here as
        // the effects argument.
        attack.Initialise(playerHero, playerHero.Damage, playerHero.TeamId, null,true);
        

        playerHero.abilityInProgress = false;
    }
}
