/*
 * Heal-and-cleanse ability. A cast that passes CanCast plays a sound, then heals and cleanses the
 * hero directly. It then enables a trigger collider for about 0.2 s, so same-team colliders tagged
 * "Player" that enter it get the same heal. Meanwhile a set of sprites is shown, spun and faded
 * out over one second. HealingLightComplete turns the collider and sprites off both at the end of
 * the coroutine and in OnDisable, so an interrupted cast never leaves them active.
 */
using UnityEngine;
using System.Collections;

public class AbilityHealingLight : Ability
{
    PlayerHero playerHero;

    public AudioClip fxHealingLight;
    public GameObject healSpritesRootObj;
    public SpriteRenderer[] healSpriteRends;

    public override string abilityName
    {
        get { return "Heal"; }
    }
    public override string shortDescription
    {
        get { return "Heals all nearby allies"; }
    }
    public override string description
    {
        get { return "Heal and cleanse effects on self and nearby allies."; }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        //Get message colour
        string colorString = ColourHelper.ColorToHex(textColour);

        return description + "\n\n<color=#" + colorString + ">Heal: " + HealAmount(_abilityLevel) + "</color>";
    }

    public override void Initiate(PlayerHero _playerHero,int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
    }

    void OnEnable()
    {
        // Starting hidden and inactive means nothing is healed until a cast enables the collider.
        GetComponent<Collider2D>().enabled = false;
        healSpritesRootObj.SetActive(false);
    }

    void OnDisable()
    {
        // Stopping the coroutine first keeps it from re-enabling anything after the reset below.
        StopAllCoroutines();  
        HealingLightComplete();
    }

    public override bool CastAbility()
    {
        if (!CanCast)
        {
            return false;
        }

        curCoolDown = coolDown;

        StartCoroutine(HealingLight());

        return true;
    }

    int HealAmount(int level)
    {
        // For example, level 2 heals 12.
        return level * 6;
    }

    IEnumerator HealingLight()
    {
        AudioSourceManager.instance.PlayAudio(fxHealingLight, AudioSourceManager.MixerType.FX);

        Heal(playerHero); //Heal self too

        Collider2D healCol = GetComponent<Collider2D>();
        healCol.enabled = true;

        healSpritesRootObj.SetActive(true);

        for (int i = 0; i < healSpriteRends.Length; i++)
        {
            healSpriteRends[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 1f);
        }

        // The collider stays live only while colTimer is above zero, about 0.2 s, even though the
        // visuals run for the full second.
        float colTimer = 0.2f;

        float timer = 1f;
        while (timer > 0f)
        {
            colTimer -= Time.deltaTime;
            timer -= Time.deltaTime;

            if(colTimer < 0f)
            {
                if (healCol.enabled)
                {
                    healCol.enabled = false;
                }
            }

            // timer starts at 1 and only decreases, so colAlpha follows timer and the sprites fade
            // from about 1 to 0.
            float colAlpha = timer > 1f ? 1f : timer;
            for (int i = 0; i < healSpriteRends.Length; i++)
            {
                healSpriteRends[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, colAlpha);
            }

            // Spins the sprites at 500 degrees per second around the z axis.
            healSpritesRootObj.transform.Rotate(Vector3.forward * Time.deltaTime * 500f);

            yield return new WaitForFixedUpdate();
        }

        // On normal completion the same reset as OnDisable leaves the collider off and the sprites
        // hidden.
        HealingLightComplete();
    }

    void HealingLightComplete()
    {
        GetComponent<Collider2D>().enabled = false;

        for (int i = 0; i < healSpriteRends.Length; i++)
        {
            healSpriteRends[i].GetComponent<SpriteRenderer>().color = new Color(1f, 1f, 1f, 0f);
        }

        healSpritesRootObj.SetActive(false);
    }

    void Heal(GameCharacter gCharacter)
    {
        int amount = HealAmount(abilityLevel);
        gCharacter.OnHeal(amount,true);

        // Cleanse runs after the heal for each target, the hero included.
        gCharacter.OnCleanse();
    }

    void OnTriggerEnter2D(Collider2D col)
    {

        // Only colliders tagged "Player" on the hero's team are healed. A target is healed each
        // time it enters while the collider is live.
        if (col.tag == "Player")
        {
            if(col.GetComponent<GameCharacter>().TeamId == playerHero.TeamId)
            {
                Heal(col.GetComponent<GameCharacter>());
            }
            
        }
    }

    


    
}
