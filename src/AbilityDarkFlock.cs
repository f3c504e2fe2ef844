/*
 * Casts a brief area pulse. For 0.1 seconds this object's trigger collider is switched on. Each
 * enemy character it touches is knocked back and then silenced (players) or stunned (other
 * characters), and each torch it touches loses its light. The collider is off at all other times,
 * set in OnEnable and again by DarkFlockComplete, so OnTriggerEnter2D can only fire during a cast.
 * Initiate must run before casting, since it stores the hero and the knock force.
 */
using System.Collections;
using UnityEngine;

public class AbilityDarkFlock : Ability
{
    private PlayerHero playerHero;

    public GameObject darkFlockEffectObj;
    public AudioClip fxDarkFlock;

    private float knockForce;

    private float silenceTimer;

    public override string abilityName
    {
        get {
            return "Dark Flock";
        }
    }

    public override string shortDescription
    {
        get {
            return "Silence nearby foes";
        }
    }

    public override string description
    {
        get {
            return "Silence enemies and quell nearby torches.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        string hexColor = ColourHelper.ColorToHex (textColour);
        return description + "\n\n<color=#" + hexColor + ">Silence Duration: " + SilenceDuration(_abilityLevel) + "</color>";
    }

    public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;

        // Knock force is level + 2, e.g. 4 at level 2; it is fixed when Initiate runs.
        knockForce = _abilityLevel + 2;
    }

    void OnEnable()
    {
        GetComponent<Collider2D>().enabled = false;
    }

    void OnDisable()
    {
        StopAllCoroutines();
        DarkFlockComplete();
    }

    public override bool CastAbility()
    {
        if(CanCast == false)
        {
            return false;
        }

        curCoolDown = coolDown;

        StartCoroutine(DarkFlock());

        return true;
    }

    public int SilenceDuration(int level)
    {
        // Level 2 gives 3, the value passed to OnSilence.
        return 1 + level;
    }

    private IEnumerator DarkFlock()
    {
        //play audio
        AudioSourceManager.instance.PlayAudio(fxDarkFlock, AudioSourceManager.MixerType.FX);
        
        //spawn effect
        Instantiate(darkFlockEffectObj, playerHero.transform.position, Quaternion.identity);

        //enable collider
        GetComponent<Collider2D>().enabled = true;

        // This 0.1 seconds of frame time, checked once per physics step, is the whole window in
        // which the collider can catch targets.
        float timer = 0.1f;

        while(timer > 0)
        {
            timer -= Time.deltaTime;
            yield return new WaitForFixedUpdate();
        }

        DarkFlockComplete();
    }

    private void DarkFlockComplete()
    {
        //disable collider
        GetComponent<Collider2D>().enabled = false;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if(col.tag == "Player" || col.tag == "Monster")
        {
            GameCharacter character = col.GetComponent<GameCharacter>();

            // Characters on the hero's own team, the hero included, are skipped. The knockback
            // direction passed is the unit vector from the target toward the hero.
            if(character.TeamId != playerHero.TeamId) 
            {
                //bump back
                character.OnKnockBack(knockForce, ((playerHero.transform.position) - col.transform.position).normalized);

                //stun/silence
                if(character.CharacterType == GameCharacter.GameCharacterType.Player)
                {
                    // Only characters of Player type are silenced; any other character on another
                    // team gets a fixed 0.5 stun instead.
                    character.OnSilence( SilenceDuration(abilityLevel));
                }
                else
                {
                    //mob, just stun :)
                    character.OnStun(0.5f);
                }
            }
        }
        else if(col.tag == "Torch")
        {
            //disable emission
            col.GetComponentInChildren<Light>().enabled = false;
            // Both the first Light found among the torch's children and the torch's first child
            // object are turned off.
            col.transform.GetChild(0).gameObject.SetActive(false);
        }
    }
}
