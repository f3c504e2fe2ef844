/*
 * Dashes the hero forward with a damaging attack attached, then keeps the hero spinning by
 * respawning that attack every quarter second. CastAbility starts Charge, which locks movement and
 * movement animations, starts the looping sound, finds the dash end with a ray, spawns the first
 * attack and moves the hero for 0.1 seconds. ChargeComplete then removes that attack and unlocks
 * movement, and EnterWhirlwindState runs the spin. Either the end of the spin, or AbilityOnDeath
 * if the hero dies while spinning, stops the loop sound, plays the end sound, and clears
 * abilityInProgress and lockMoveAnimations. Initiate must run first, because it fixes the spin
 * count and caches the AudioSource.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;

public class AbilityWhirlwind : Ability
{
    private PlayerHero playerHero;

    public LayerMask chargeLayerMask;

    public GameObject attackObj;
    private GameObject curAttackObj;

    /// <summary>
    /// Dash speed in units per second, used to turn elapsed time into a Lerp fraction.
    /// </summary>
    private float chargeSpeed =  1000f;
    private Vector3 chargeStartPos;
    private Vector3 chargeEndPos;

    private bool isCharging;
    private float chargeStartTime;
    private float chargeDistance;
    /// <summary>
    /// True only while EnterWhirlwindState runs; AbilityOnDeath checks it to decide whether cleanup
    /// is needed.
    /// </summary>
    private bool spinning;

    public AudioClip fxWhirlWindLoop;
    public AudioClip fxWhirlWindEnd;
    private AudioSource audioSource;

    private bool whirlwindActive;
    private int curSpinCount;
    private int maxSpinCount;

    public override string abilityName
    {
        get {
            return "Whirlwind";
        }
    }

    public override string shortDescription
    {
        get {
            return "A deadly spin attack";
        }
    }

    public override string description
    {
        get {
            return "Damage all nearby foes for a short duration.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        string hexColor = ColourHelper.ColorToHex (textColour);
        return description + 
            "\n\n<color=#" + hexColor + ">Damage: " + Damage(_playerHero.Damage, _abilityLevel) +
            "\nDuration: "+Duration()+"</color>";
    }

    public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
        // Level 2 gives 6 spins; the count is fixed here, so a level change needs another
        // Initiate.
        maxSpinCount = 2 + abilityLevel * 2;

        if(audioSource == null)
        {
            // Fetched once and reused; this object needs an AudioSource to play the loop sound.
            audioSource = GetComponent<AudioSource>();
        }
    }

    void OnEnable()
    {
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // ChargeComplete removes the attack and releases only lockMovement; abilityInProgress and
        // lockMoveAnimations are cleared only by the end of the spin or by AbilityOnDeath.
        ChargeComplete();
    }

    public override bool CastAbility()
    {
        if(CanCast == false)
        {
            return false;
        }

        curCoolDown = coolDown;

        StartCoroutine(Charge());

        return true;
    }

    public float Duration()
    {
        // Level 2 gives 2 seconds; the value is used only in the description text.
        return 1f + (0.5f * abilityLevel);
    }

    public int Damage(int playerDamage, int level)
    {
        // Integer halving: damage 9 at level 2 gives 4 + 2 = 6.
        return (playerDamage / 2) + level;
    }

    private IEnumerator Charge()
    {
        playerHero.abilityInProgress = true;
        playerHero.lockMovement = true;
        playerHero.lockMoveAnimations = true;

        playerHero.playerAnimator.animations.SetAnimation(GameCharacterAnimator.AnimationAction.Ability2, GameCharacterAnimator.AnimationType.Whole);

        int obstacleMask = chargeLayerMask;

        Direction curDir = playerHero.FacingDirection;
        Vector2 curDirPoint = DirectionHelper.DirectionToPoint (curDir);

        float? nearestDistance = null;
        Vector3 hitPos =  Vector3.zero;

        bool didRayCastHit = false;

        chargeStartPos = playerHero.transform.position;
        chargeEndPos = Vector3.zero;
        chargeDistance = 0f;

        chargeStartTime = Time.time;

        audioSource.clip = fxWhirlWindLoop;
        audioSource.Play();

        // Sideways dashes probe 48 units and vertical ones 60.
        int rayLength = 48;

        if(curDir == Direction.North || curDir == Direction.South)
        {
            rayLength = 60;
        }

        //cast a ray in front of the player
        Vector2 raySpawn = playerHero.transform.position;
        RaycastHit2D hit = Physics2D.Raycast(raySpawn, curDirPoint, rayLength, obstacleMask );

        // Hits on Breakable objects are ignored, so the dash goes the no-hit distance.
        if(hit.collider != null && hit.collider.tag != "Breakable" )
        {
            if(nearestDistance == null || (nearestDistance != null && hit.distance < nearestDistance.Value) )
            {
                nearestDistance = hit.distance;

                if(curDir == Direction.North || curDir == Direction.South)
                {
                    // Keeps the hero's coordinate across the travel axis so the dash stays
                    // straight.
                    hitPos = new Vector3(playerHero.transform.position.x, hit.point.y, 0);
                }
                else
                {
                    hitPos = new Vector3(hit.point.x, playerHero.transform.position.y, 0);
                }

                didRayCastHit = true;
            }
        }

        if(didRayCastHit)
        {
            if(curDir == Direction.North)
            {
                chargeEndPos = hitPos;
            }
            else if(curDir == Direction.South)
            {
                chargeEndPos = hitPos;
            }
            else
            {
                chargeEndPos = hitPos;
            }
        }
        else
        {
            // With no usable hit, the end point is this object's position plus 48 units along the
            // facing, whatever that direction's ray length.
            chargeEndPos = transform.position + (((Vector3)curDirPoint) * 48);
        }

        chargeDistance = Vector3.Distance(playerHero.transform.position, chargeEndPos);

        //spawn a new attack
        SpawnAttackPrefab();

        // A zero distance skips movement and the division by chargeDistance.
        isCharging = chargeDistance > 0;

        float timer = 0.1f;

        while(timer > 0)
        {
            timer -= Time.deltaTime;

            if(isCharging && Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f )
            {
                // On a 48-unit dash the fraction reaches 1 after about 0.048 seconds; Lerp clamps
                // anything above 1 to the end point.
                float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
                float fracCharge = distCovered / chargeDistance;

                playerHero.playerRigidbody.MovePosition((Vector3.Lerp( chargeStartPos, chargeEndPos, fracCharge)));
            }

            yield return new WaitForFixedUpdate();
        }

        // One extra physics step passes before the attack spawned for the dash is removed.
        yield return new WaitForFixedUpdate();

        ChargeComplete();

        // The spin runs as its own coroutine, so StopAllCoroutines in OnDisable or AbilityOnDeath
        // also stops it.
        StartCoroutine(EnterWhirlwindState());
    }

    private void SpawnAttackPrefab()
    {
        //destroy existing attack
        if(curAttackObj != null)
        {
            // Keeps a single attack object alive; each new spawn destroys the previous one.
            Destroy(curAttackObj);
        }

        //spawn new attack
        curAttackObj = Instantiate(attackObj, transform.position, Quaternion.identity);

        //collect any attack effects :
        List<AttackEffect> attackEffects = new List<AttackEffect>();

        //item enhancements
        attackEffects.AddRange(playerHero.GetItemAbilityEffects());

        //character attack modifiers
        attackEffects.AddRange(playerHero.GetCharacterAttackEffects());

        //spin effect
        attackEffects.Add( new AttackEffect(){ effectType =  AttackEffectType.Persistant});

        //initiate
        curAttackObj.GetComponent<AttackBase>().Initialise(playerHero, Damage(playerHero.Damage, abilityLevel), playerHero.TeamId, attackEffects.ToArray(), false);
        // Parented to this object so the attack travels with it during the dash and the spin.
        curAttackObj.transform.SetParent(transform);
    }

    private IEnumerator EnterWhirlwindState()
    {
        spinning = true;
        curSpinCount = 0;

        // Spin timing is a first 0.25-second pause, then one attack every 0.25 seconds; level 2
        // runs 0.25 + 6 × 0.25 = 1.75 seconds.
        yield return new WaitForSeconds(0.25f);

        // Each pass replaces the previous attack object with a fresh one through
        // SpawnAttackPrefab.
        while(curSpinCount < maxSpinCount)
        {
            //spin
            SpawnAttackPrefab();

            ++curSpinCount;

            yield return new WaitForSeconds(0.25f);
        }

        audioSource.Stop();
        AudioSourceManager.instance.PlayAudio(fxWhirlWindEnd, AudioSourceManager.MixerType.FX);

        playerHero.abilityInProgress = false;
        playerHero.lockMoveAnimations = false;

        if(curAttackObj != null)
        {
            Destroy(curAttackObj);
        }

        spinning = false;
    }

    public override void AbilityOnDeath()
    {
        // Handles only the spin phase; a death during the dash is left to the Charge coroutine.
        if(spinning)
        {
            StopAllCoroutines();

            audioSource.Stop();
            AudioSourceManager.instance.PlayAudio(fxWhirlWindEnd, AudioSourceManager.MixerType.FX);

            playerHero.abilityInProgress = false;
            playerHero.lockMoveAnimations = false;

            if(curAttackObj != null)
            {
                Destroy(curAttackObj);
            }

            spinning = false;
        }
    }

    private void ChargeComplete()
    {
        //destroy existing attack
        if(curAttackObj != null)
        {
            Destroy(curAttackObj);
        }

        isCharging = false;

        playerHero.lockMovement = false;
    }
}
