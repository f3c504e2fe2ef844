/*
 * Dash ability. A cast that passes CanCast locks the hero's movement and raycasts in the facing
 * direction against chargeLayerMask, up to 48 units, or 60 facing north or south. The end point is
 * the first non-"Breakable" hit, or else the full ray length. The dash then spawns a damaging
 * hitbox with a random element as a child of this object and moves the hero toward the end point
 * during a 0.1 s loop. Finally it spawns a trail effect halfway back along the path. The charge
 * fields at the bottom are set at the start and read by the movement loop. ChargeComplete releases
 * the locks and also runs in OnDisable, so an interrupted dash does not leave the hero locked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityUniDash : Ability 
{
    PlayerHero playerHero;
    public LayerMask chargeLayerMask;
    public GameObject attackObj;
    private GameObject curAttackObj;
    /// <summary>
    /// Travel speed in units per second along the lerp from start to end.
    /// </summary>
    float chargeSpeed = 1000f;
    public override string abilityName
    {
        get { return "Unidash"; }
    }
    public override string shortDescription
    {
        get { return "Dash through foes"; }
    }
    public override string description
    {
        get { return "Dash inflicts fire, cold, shock or poison randomly."; }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        //Get message colour
        string colorString = ColourHelper.ColorToHex(textColour);
        
        return description + "\n\n<color=#" + colorString + ">Damage: " + Damage(_playerHero.Damage, _abilityLevel) + "\nEffect: " + EffectLevel(_abilityLevel) + "</color>";
    }

    public override void Initiate(PlayerHero _playerHero,int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        // ChargeComplete destroys the hitbox and clears the hero's flags even when the coroutine
        // is cut short.
        ChargeComplete();
    }

    public override bool CastAbility()
    {
        if (!CanCast)
        {
            return false;
        }

        curCoolDown = coolDown;

        UniDash();
        return true;
    }

    int Damage(int playerDamage, int level)
    {
        // For example, hero damage 10 at level 3 gives 16.
        return playerDamage + (level*2);
    }

    int EffectLevel(int level)
    {
        return level; 
    }

    void UniDash()
    {
        StartCoroutine(UniDashProcess());
    }

    IEnumerator UniDashProcess()
    {
        playerHero.abilityInProgress = true;
        playerHero.lockMovement = true;
        // The LayerMask converts implicitly to its int bit mask for Physics2D.Raycast.
        int obstacleMask = chargeLayerMask;

        Direction curDir = playerHero.FacingDirection;
        Vector2 curDirPoint = DirectionHelper.DirectionToPoint(curDir);

        
        float? nearestDistance = null;

        Vector3 hitPos = Vector3.zero;

        bool didRayCastHit = false;


        chargeStartPos = playerHero.transform.position;
        chargeEndPos = Vector3.zero;
        chargeDistance = 0f;
        chargeStartTime = Time.time;

        AudioSourceManager.instance.PlayAudio(fxCharge, AudioSourceManager.MixerType.FX);


        //Position Dash Attack Hitbox
        Vector3 attackPos = new Vector3(6f * curDirPoint.x, 10f * curDirPoint.y, 0f);
        transform.localPosition = attackPos;

        //Then we Raycast for every other obstacle
        int rayLength = 48;
        if (curDir == Direction.North || curDir == Direction.South)
        {
            rayLength = 60;
        }
        Vector2 raySpawn = playerHero.transform.position;
        // Only the first hit is examined. If it is tagged "Breakable", no end point is set from it
        // and the dash runs the full ray length through it.
        RaycastHit2D hit = Physics2D.Raycast(raySpawn, curDirPoint, rayLength, obstacleMask);
        if (hit.collider != null)
        {
            if (hit.collider.tag != "Breakable")
            {
                if (!nearestDistance.HasValue || (nearestDistance.HasValue && hit.distance < nearestDistance.Value))
                {
                    nearestDistance = hit.distance;

                    // The hero's coordinate is kept on the cross axis, so the end point lies on a
                    // straight line from the hero.
                    if (curDir == Direction.North || curDir == Direction.South)
                    {
                        hitPos = new Vector3(playerHero.transform.position.x, hit.point.y, 0f);
                    }
                    else
                    {
                        hitPos = new Vector3(hit.point.x, playerHero.transform.position.y, 0f);
                    }

                    didRayCastHit = true;
                }
            }
        }


        if (didRayCastHit)
        {
            if (curDir == Direction.North)
            {
                chargeEndPos = hitPos;
            }
            else if (curDir == Direction.South)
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
            // For example, facing south with a point of (0,-1) from y=100 ends at y=40.
            chargeEndPos   = playerHero.transform.position + ((Vector3)curDirPoint * rayLength);  //Just dash in a straight line towards that direction when no collision objects found in range..
        }


        // A distance of zero leaves isCharging false below, so the hero is not moved.
        chargeDistance = Vector3.Distance(playerHero.transform.position, chargeEndPos);

 
        if (curAttackObj != null)
        {
            // A hitbox left from an earlier dash is destroyed before the new one is made.
            Destroy(curAttackObj);
        }
        curAttackObj = Instantiate(attackObj, transform.position, Quaternion.identity);
        List<AttackEffect> attackEffects = new List<AttackEffect>();
        attackEffects.AddRange(playerHero.GetItemAbilityEffects());
        attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
       
        //All UniteDash attacks should be able to interupt other abilities
        attackEffects.Add(new AttackEffect() { effectType = AttackEffectType.Persistant });


        AttackBase attackBase = curAttackObj.GetComponent<AttackBase>();
        attackBase.Initialise(playerHero, Damage(playerHero.Damage, abilityLevel), playerHero.TeamId, attackEffects.ToArray(), false);
        // Parenting keeps the hitbox at the offset set on this object while the dash runs.
        curAttackObj.transform.SetParent(transform);


        //Random attack type
        int rndType = UnityEngine.Random.Range(0, 4);
        if(rndType == 0)
        {
            attackBase.attackType = AttackType.Shock;
        }
        else if(rndType == 1)
        {
            attackBase.attackType = AttackType.Poison;
            attackBase.attackEffects.Add(new AttackEffect() { effectType = AttackEffectType.Poison, level = EffectLevel(abilityLevel) });
        }
        else if (rndType == 2)
        {
            attackBase.attackType = AttackType.Cold;
            attackBase.attackEffects.Add(new AttackEffect() { effectType = AttackEffectType.Cold, level = EffectLevel(abilityLevel) });
        }
        else if (rndType == 3)
        {
            attackBase.attackType = AttackType.Fire;
            attackBase.attackEffects.Add(new AttackEffect() { effectType = AttackEffectType.Fire, level = EffectLevel(abilityLevel) });
        }


        isCharging = chargeDistance > 0f;
        float timer = 0.1f;


        while (timer > 0f)
        {
            timer -= Time.deltaTime;

            // The hero stops being moved once within 0.1 units of the end point.
            if (isCharging && Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f)
            {
                // For example, a 48-unit dash at 1000 units per second reaches a fraction of 1
                // after about 0.048 s, within the 0.1 s loop. Lerp clamps anything beyond 1 to the
                // end point.
                float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
                float fracCharge = distCovered / chargeDistance;
                playerHero.playerRigidbody.MovePosition(Vector3.Lerp(chargeStartPos, chargeEndPos, fracCharge));
            }

            yield return new WaitForFixedUpdate();
        }

        //Now spawn an effect prefab in the dash direction
        Vector3 effectSpawnPos = Vector3.zero;
        float effectRot = 0f;
        // The trail is placed half the dash distance back from the hero's current position and
        // rotated to lie along the dash axis.
        if (curDir == Direction.North)
        {
            effectSpawnPos = playerHero.transform.position + new Vector3(0f, -chargeDistance * 0.5f, 0f);
            effectRot = 180f;
        }
        else if (curDir == Direction.East)
        {
            effectSpawnPos = playerHero.transform.position + new Vector3(-chargeDistance * 0.5f, 0f, 0f);
            effectRot = 90f;
        }
        else if (curDir == Direction.South)
        {
            effectSpawnPos = playerHero.transform.position + new Vector3(0f, chargeDistance * 0.5f, 0f);
            effectRot = 0f;
        }
        else if (curDir == Direction.West)
        {
            effectSpawnPos = playerHero.transform.position + new Vector3(chargeDistance * 0.5f, 0f, 0f);
            effectRot = -90f;
        }

        GameObject newUniDashEffect = Instantiate(uniDashPrefab, effectSpawnPos, Quaternion.Euler(new Vector3(0f,0f,effectRot)));
        // For example, a 48-unit dash passes 12.
        newUniDashEffect.GetComponent<UniDashEffect>().InitUnidash(chargeDistance * 0.5f - 12f);

        ChargeComplete();

    }

    /// <summary>
    /// Destroying the hitbox and clearing both hero flags here undoes everything set at the start
    /// of UniDashProcess.
    /// </summary>
    void ChargeComplete()
    {
        if (curAttackObj != null)
        {
            Destroy(curAttackObj);
        }

        isCharging = false;
        playerHero.abilityInProgress = false;
        playerHero.lockMovement = false;
    }

    /// <summary>
    /// Charge state shared between the setup in UniDashProcess and its movement loop. It is reset
    /// at the start of each dash.
    /// </summary>
    private Vector3 chargeStartPos;
    private Vector3 chargeEndPos;
    private bool isCharging;
    private float chargeStartTime;
    private float chargeDistance;

    public AudioClip fxCharge;
    public GameObject uniDashPrefab;
}
