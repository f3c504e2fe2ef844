/*
 * Performs a short shield strike. One attack object is spawned beside the hero and parented to
 * this ability; it carries the hero's damage plus a level bonus and a guaranteed stun. It is
 * destroyed when the time reported by the third ability animation runs out. CastAbility gates on
 * CanCast, restarts the cooldown and starts the Bash coroutine. BashComplete is the single cleanup
 * step, used both at the end of the coroutine and when the component is disabled; it removes the
 * attack and clears abilityInProgress.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityBash : Ability
{
    private PlayerHero playerHero;

    public AudioClip fxBash;

    public GameObject attackObj;
    private GameObject curAttackObj;

    //animations
    private GameCharacterAnimator.AnimationAction animationAction = GameCharacterAnimator.AnimationAction.Ability3;

    private AttackBase attackBase;

    public override string abilityName
    {
        get {
            return "Bash";
        }
    }

    public override string shortDescription
    {
        get {
            return "Stun with your shield";
        }
    }

    public override string description
    {
        get {
            return "Stun and damage an enemy with your shield.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        string hexColor = ColourHelper.ColorToHex (textColour);
        return description + 
            "\n\n<color=#" + hexColor + ">Damage: " + Damage(_playerHero.Damage, _abilityLevel) +
            "\nStun: " + StunTime(_abilityLevel) + "</color>";
    }

    public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
    }

    void OnDisable()
    {
        // Cleanup runs before the coroutines are stopped, so disabling mid-bash leaves no attack
        // object behind and doesn't leave the hero stuck as busy.
        BashComplete();

        StopAllCoroutines();
    }

    public override bool CastAbility()
    {
        if(CanCast == false)
        {
            return false;
        }

        curCoolDown = coolDown;

        StartCoroutine(Bash());

        return true;
    }

    private float StunTime(int level)
    {
        // Stun grows by 0.2 seconds per level from a base of 0.4: level 2 gives 0.8.
        return (level * 0.2f) + 0.4f;        
    }

    private int Damage(int playerDamage, int level)
    {
        // Flat bonus of level + 1 on top of the hero's damage: damage 10 at level 2 gives 13.
        return playerDamage + level + 1;
    }

    private IEnumerator Bash()
    {
        playerHero.playerAnimator.animations.SetAnimation(animationAction, GameCharacterAnimator.AnimationType.Arm);

        playerHero.abilityInProgress = true;

        //play audio
        AudioSourceManager.instance.PlayAudio(fxBash, AudioSourceManager.MixerType.FX);

        //create effect
        float dmg = Damage(playerHero.Damage, abilityLevel);

        float rotationZ = 0;

        // Vertical facings rotate the spawned attack by 90 degrees; East and West leave it
        // unrotated.
        if(playerHero.FacingDirection == Direction.North || playerHero.FacingDirection == Direction.South)
        {
            rotationZ = 90;
        }

        Quaternion rot = Quaternion.Euler(new Vector3(0, 0 , rotationZ));

        // Moves this ability object 10 units out in the facing direction, in its parent's space;
        // the attack is then spawned at the resulting world position.
        transform.localPosition = ((Vector3)DirectionHelper.DirectionToPoint(playerHero.FacingDirection)) * 10f;

        //destroy existing attack
        if(curAttackObj != null)
        {
            Destroy(curAttackObj);
        }

        //spawn new attack
        curAttackObj = Instantiate(attackObj, transform.position, rot);

        //collect any attack effects : items/properties etc..
        List<AttackEffect> attackEffects = new List<AttackEffect>();

        //item enhancements
        attackEffects.AddRange(playerHero.GetItemAbilityEffects());

        //character attack modifiers
        attackEffects.AddRange(playerHero.GetCharacterAttackEffects());

        //ability stun
        attackEffects.Add( new AttackEffect(){ effectType = AttackEffectType.Stun, duration = StunTime(abilityLevel), inflictRate = 100});

        //initiate
        curAttackObj.GetComponent<AttackBase>().Initialise(playerHero, Damage(playerHero.Damage, abilityLevel), playerHero.TeamId, attackEffects.ToArray(), false);
        // Parented to this object so it follows this object's position for the rest of the bash.
        curAttackObj.transform.SetParent(transform);

        // The bash lasts as long as the current time reported by the ability 3 animation, so a
        // longer animation keeps abilityInProgress set for longer.
        float timer = playerHero.playerAnimator.animations.abillity3Animation.GetCurrentAnimationTime();

        while(timer > 0)
        {
            timer -= Time.deltaTime;

            yield return new WaitForFixedUpdate();
        }

        BashComplete();
    }

    private void BashComplete()
    {
        if(curAttackObj != null)
        {
            Destroy(curAttackObj);
        }

        playerHero.abilityInProgress = false;
    }
}
