/*
 * Fires a fan of arrow projectiles from the hero when cast, then keeps the hero's
 * abilityInProgress flag set for a short moment. CastAbility checks CanCast, restarts the cooldown
 * and starts the ArrowStorm coroutine. That coroutine plays the sound, shakes the camera, sets the
 * attack animation and calls FireArrow once for each angle in the fan. FireArrow turns the hero's
 * facing into a spawn offset and base rotation, picks the frost or plain prefab, and gives the new
 * attack half the hero's damage. Initiate must run first, because every path reads the stored
 * playerHero.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AbilityArrowStorm : Ability
{
    private PlayerHero playerHero;

    public AudioClip fxArrowStorm;
    /// <summary>
    /// Animation played on the whole character while the arrows are fired; it can be changed in the
    /// Inspector.
    /// </summary>
    public GameCharacterAnimator.AnimationAction animationAction = GameCharacterAnimator.AnimationAction.Attack1;

    //attack prefabs
    public GameObject arrowAttackPrefab;
    public GameObject frostArrowAttackPrefab;

    public override string abilityName
    {
        get {
            return "Arrow Storm";
        }
    }

    public override string shortDescription
    {
        get {
            return "Burst arc of arrows";
        }
    }

    public override string description
    {
        get {
            return "Fire a burst arc of multiple arrows.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        string hexColor = ColourHelper.ColorToHex (textColour);
        // The arrow count shown is 1 + 2 × level, e.g. 5 at level 2.
        return description + 
      	   "\n\n<color=#" + hexColor + ">Arrows: " + ((1+(_abilityLevel*2))) +
            "\nDamage: " + ArrowDamage(_playerHero.Damage)+"</color>";
    }

    public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
    }

    void OnDisable()
    {
        // Stopping the coroutine skips its own completion step, so the flag is cleared here to
        // avoid leaving the hero marked as mid-ability.
        StopAllCoroutines();
        ArrowStormComplete();
    }

    public override bool CastAbility()
    {
        if(CanCast == false)
        {
            return false;
        }

        curCoolDown = coolDown;

        StartCoroutine(ArrowStorm());

        return true;
    }

    private int ArrowDamage(int playerDamage)
    {
        // Half the hero's damage, truncated toward zero by the int cast: 7 becomes 3.
        return (int)((playerDamage) * 0.5f);
    }

    private IEnumerator ArrowStorm()
    {
        playerHero.abilityInProgress = true;

        //audio clip
        AudioSourceManager.instance.PlayAudio(fxArrowStorm, AudioSourceManager.MixerType.FX);

        //shake camera
        if(CameraShake.instance != null)
        {
            CameraShake.instance.ShakeCamera(0.5f);
        }

        //set attack animation
        playerHero.playerAnimator.animations.SetAnimation(animationAction, GameCharacterAnimator.AnimationType.Whole);

        // Each branch sweeps offsets from -10 to +10 degrees around the facing direction. Level 1
        // steps by 10 (three arrows), level 2 by 5 (five arrows), and any other level, 0 included,
        // by 2.5 (nine arrows).
        if(abilityLevel == 1)
        {
            for(int i = -10; i <=10; i+= 10)
            {
                FireArrow(i);
            }
        }
        else if(abilityLevel == 2)
        {
            for(int i = -10; i <=10; i+= 5)
            {
                FireArrow(i);
            }
        }
        else
        {
            for( float i = -10; i <= 10; i+= 2.5f)
            {
                FireArrow(i);
            }
        }

        //end ability
        float timer = 0.2f;

        // The hero stays flagged as busy for about 0.2 seconds of frame time, checked once per
        // physics step.
        while(timer > 0)
        {
            timer -= Time.deltaTime;

            yield return new WaitForFixedUpdate();
        }

        ArrowStormComplete();
    }

    private void ArrowStormComplete()
    {
        playerHero.abilityInProgress = false;
    }

    private void FireArrow(float rotation)
    {
        Vector3 spawnPos = Vector3.zero;
        Vector3 rot = Vector3.zero;

        // North, East and South are tested as one chain and West separately; any other facing
        // keeps a zero offset and a zero base rotation. East and West spawn 4 units up as well as
        // 6 to the side.
        if(playerHero.FacingDirection == Direction.North)
        {
            spawnPos = new Vector3(0, 6, 0);
            rot.z = 0f;
        }
        else if(playerHero.FacingDirection == Direction.East)
        {
            spawnPos = new Vector3(6, 4, 0);
            rot.z = -90f;
        }
        else if(playerHero.FacingDirection == Direction.South)
        {
            spawnPos = new Vector3(0, -6, 0);
            rot.z = 180f;
        }

        if(playerHero.FacingDirection == Direction.West)
        {
            spawnPos = new Vector3(-6, 4, 0);
            rot.z = 90f;
        }

        // The fan offset is added to the base angle, e.g. facing East (-90) with an offset of 10
        // gives -80 degrees.
        rot.z += rotation;

        //is luna with frost arrows ?
        bool frostArrow = (playerHero.heroType == HeroType.Luna && playerHero.abilityLevels[0] > 0);

        GameObject attackPrefab = frostArrow ? frostArrowAttackPrefab : arrowAttackPrefab;

        GameObject newObj = Instantiate(attackPrefab, playerHero.transform.position + spawnPos, Quaternion.Euler(rot));
        AttackBase attack = newObj.GetComponent<AttackBase>();

        List<AttackEffect> effects = new List<AttackEffect>();
        effects.AddRange(playerHero.GetItemAbilityEffects());
        effects.AddRange(playerHero.GetCharacterAttackEffects());


        if(frostArrow)
        {
            attack.attackType = AttackType.Cold;
            effects.Add(  new AttackEffect(){ effectType = AttackEffectType.Cold, level = 1} );
        }

        // The attack receives this ability object's own Collider2D, along with the hero, the
        // halved damage, the team and the collected effects.
        attack.Initialise(playerHero, GetComponent<Collider2D>(), ArrowDamage(playerHero.Damage), playerHero.TeamId, effects.ToArray(), false);
    }
}
