/*
 * Combines a short dash with a timed shadow form. CastAbility starts two coroutines. Charge moves
 * the hero forward along its facing until a ray finds an obstacle or the ray length runs out.
 * ShadowMeld swaps the hero's materials, hides its light and health tag, and raises Evade for 2 +
 * level seconds; ShadowFormComplete then undoes all of it. Each Evade increase is pushed onto
 * evadeAdjustments and each undo removes the oldest entry, so the amount subtracted always equals
 * the amount added, even if the level has changed. Update ends the form early if the hero dies.
 * Initiate must run first: it caches the hero and its light and sets this object's team.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AbilityShadowMeld : Ability
{
    private PlayerHero playerHero;
    private bool inShadowMeld;
    public AudioClip fxShadowMeld;
    public GameObject shadowFormEffect;
    private Light playerLight;
    public Material[] torsoMaterials;
    public Material[] armMaterials;

    /// <summary>
    /// Handle to the running ShadowMeld coroutine, so a recast or a death can stop it; null when
    /// none is tracked.
    /// </summary>
    private Coroutine shadowMeldRoutine;

    //dash end
    public LayerMask chargeLayerMask;
    private bool isCharging;

    /// <summary>
    /// Holds one entry per shadow form currently applied; while inShadowMeld is true, index 0 holds
    /// the running form's bonus.
    /// </summary>
    private List<int> evadeAdjustments = new List<int> ();

    public override string abilityName
    {
        get {
            return "Shadow Meld";
        }
    }

    public override string shortDescription
    {
        get {
            return "Meld into the shadows";
        }
    }

    public override string description
    {
        get {
            return "Dash into the shadows increasing evasion.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        string hexColor = ColourHelper.ColorToHex (textColour);
        return description + 
            "\n\n<color=#" + hexColor + ">Duration: " + Duration(_abilityLevel) +
            "\nEvasion: +" + Evasion(_abilityLevel) + "%</color>";
    }

    public override void Update()
    {
        base.Update();

        //check for player dead
        if(inShadowMeld && playerHero.alive == false)
        {
            // Stopping the routine first keeps it from later running ShadowFormComplete a second
            // time against an empty evadeAdjustments.
            if(shadowMeldRoutine != null)
            {
                StopCoroutine(shadowMeldRoutine);
                shadowMeldRoutine = null;
            }
            ShadowFormComplete();
        }
    }

    public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;

        playerLight = playerHero.transform.GetComponentInChildren<Light>();
        // The dash collider starts off and is switched on only during Charge.
        GetComponent<Collider2D>().enabled = false;

        // Sets this object's AttackBase to the hero's team; nothing else about it is set up here.
        GetComponent<AttackBase>().teamId = playerHero.TeamId;
    }

    public override bool CastAbility()
    {
        if(CanCast == false)
        {
            return false;
        }

        curCoolDown = coolDown;

        //start charge for dash ability
        StartCoroutine(Charge());

        //stop existing routine
        if(shadowMeldRoutine != null)
        {
            // A stopped run never reaches its own ShadowFormComplete, so its bonus is removed
            // here. The new run restarts the full duration.
            StopCoroutine(shadowMeldRoutine);

            // If the previous run has already finished on its own, inShadowMeld is false and
            // nothing is removed.
            if(inShadowMeld && evadeAdjustments.Count > 0)
            {
                playerHero.Evade -= evadeAdjustments[0];
                evadeAdjustments.RemoveAt(0);
            }
        }

        // StartCoroutine runs ShadowMeld up to its first yield straight away, so inShadowMeld and
        // the new Evade bonus are in place before CastAbility returns.
        shadowMeldRoutine = StartCoroutine(ShadowMeld());

        return true;
    }

    private int Duration(int level)
    {
        // Level 2 lasts 4 seconds, counted in frame time inside ShadowMeld.
        return 2 + level;
    }

    private int Evasion(int level)
    {
        // Level 2 adds 10 to Evade.
        return level * 5;
    }

    private IEnumerator ShadowMeld()
    {
        inShadowMeld = true;

        //play audio
        AudioSourceManager.instance.PlayAudio(fxShadowMeld, AudioSourceManager.MixerType.FX);

        //effect
        GameObject.Instantiate(shadowFormEffect, playerHero.transform.position, Quaternion.identity);

        //change material
        playerHero.playerAnimator.armRenderer.material = torsoMaterials[1];
        // Index 1 of each material array holds the shadow look and index 0 the normal one, so both
        // arrays need at least two entries.
        playerHero.playerAnimator.bodyRenderer.material = armMaterials[1];

        //kill light
        playerLight.enabled = false;

        //disable health pip
        playerHero.playerTag.gameObject.SetActive(false);

        //adjust evade stat
        int evadeInc = Evasion(abilityLevel);
        // The amount is recorded before it is applied, so ShadowFormComplete subtracts this exact
        // value.
        evadeAdjustments.Add(evadeInc);
        playerHero.Evade += evadeInc;

        float shadowTimer = Duration(abilityLevel);

        while(shadowTimer > 0)
        {
            shadowTimer -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        ShadowFormComplete();
    }

    private void ShadowFormComplete()
    {
        //restore evade
        int evade = evadeAdjustments[0];
        // Takes the oldest recorded bonus. An empty list would throw here, which is why every path
        // that stops ShadowMeld early either calls this method or removes the entry itself.
        playerHero.Evade -= evade;
        evadeAdjustments.RemoveAt(0);

        //create deform effect
        GameObject.Instantiate(shadowFormEffect, playerHero.transform.position, Quaternion.identity);

        //restore material
        playerHero.playerAnimator.armRenderer.material = torsoMaterials[0];
        playerHero.playerAnimator.bodyRenderer.material = armMaterials[0];

        //restore light
        playerLight.enabled = true;

        //restore health pip if alive
        if(playerHero.alive)
        {
            // A dead hero's health tag stays hidden, but the bar is refreshed either way.
            playerHero.playerTag.gameObject.SetActive(true);
        }

        playerHero.playerTag.UpdateHealthBar();

        inShadowMeld = false;
    }

    /// SHADOW MELD DASH CHARGE

    private IEnumerator Charge()
    {
        playerHero.abilityInProgress = true;
        playerHero.lockMovement = true;

        GetComponent<Collider2D>().enabled = true;

        // LayerMask converts implicitly to its int bit mask for the raycast.
        int obstacleMask = chargeLayerMask;

        Direction curDir = playerHero.FacingDirection;
        Vector2 curDirPoint = DirectionHelper.DirectionToPoint (curDir);

        float? nearestDistance = null;
        Vector3 hitPos =  Vector3.zero;

        bool didRayCastHit = false;

        Vector3 chargeStartPos = playerHero.transform.position;
        Vector3 chargeEndPos = Vector3.zero;
        float chargeDistance = 0f;

        float chargeSpeed = 1000f;
        float chargeStartTime = Time.time;

        // The attack collider sits 6 units ahead horizontally or 10 units vertically, in local
        // space.
        Vector3 attackPos = new Vector3(6 * curDirPoint.x, 10 * curDirPoint.y, 0f);
        transform.localPosition = attackPos;

        // The dash probe reaches 48 units sideways and 60 units up or down.
        int rayLength = 48;

        if(curDir == Direction.North || curDir == Direction.South)
        {
            rayLength = 60;
        }

        //cast a ray in front of the player
        Vector2 raySpawn = playerHero.transform.position;
        RaycastHit2D hit = Physics2D.Raycast(raySpawn, curDirPoint, rayLength, obstacleMask );

        // A hit on an object tagged Breakable counts as no hit, so the dash runs the full ray
        // length through it.
        if(hit.collider != null && hit.collider.tag != "Breakable" )
        {
            // nearestDistance starts null, so the single ray's hit is always accepted here.
            if(nearestDistance == null || (nearestDistance != null && hit.distance < nearestDistance.Value) )
            {
                nearestDistance = hit.distance;

                if(curDir == Direction.North || curDir == Direction.South)
                {
                    // The end point keeps the hero's coordinate across the travel axis and takes
                    // only the hit's coordinate along it, so the dash stays on a straight line.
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
            // With no obstacle, the dash covers the whole ray length from the hero's position.
            chargeEndPos = playerHero.transform.position + (((Vector3)curDirPoint) * rayLength);
        }

        chargeDistance = Vector3.Distance(playerHero.transform.position, chargeEndPos);

        // A zero distance skips movement, which also avoids dividing by zero below.
        isCharging = chargeDistance > 0;

        float timer = 0.1f;

        while(timer > 0)
        {
            timer -= Time.deltaTime;

            // Movement stops once the hero is within 0.1 units of the end, while the loop still
            // waits out its 0.1 seconds.
            if(isCharging && Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f )
            {
                // At 1000 units per second the fraction climbs fast: on a 48-unit dash, 0.02
                // seconds in gives 20 / 48 ≈ 0.42. Lerp clamps the result to the end point after
                // about 0.048 seconds.
                float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
                float fracCharge = distCovered / chargeDistance;

                playerHero.playerRigidbody.MovePosition((Vector3.Lerp( chargeStartPos, chargeEndPos, fracCharge)));
            }

            yield return new WaitForFixedUpdate();
        }

        ChargeComplete();
    }

    private void ChargeComplete()
    {
        // Undoes everything Charge set; the shadow form is left to its own coroutine.
        isCharging = false;

        playerHero.abilityInProgress = false;
        playerHero.lockMovement = false;

        GetComponent<Collider2D>().enabled = false;
    }
}
