/*
 * Passive aura that adds Defence(level), 4 per level, to the armour of the hero and of living
 * same-team characters inside this object's trigger collider. Each affected character also gets a
 * child effect object. Initiate disables the collider, and CastAbility starts a 0.5 s delay that
 * buffs the hero and only then enables it, so trigger events begin after that. auraObjects records
 * who currently holds the bonus. Each addition is undone exactly once: on trigger exit, in
 * AuraUpdate when the character dies, or in AbilityOnDeath. After every armour change on a player
 * character, that player's card is refreshed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class AbilityDivineAura : AbilityPassive 
{
    PlayerHero playerHero;
    float auraDistance;

    public GameObject divineAuraEffect;

    [System.Serializable]
    public class AuraObject
    {
        public GameCharacter gameChar;
        public GameObject characterObj;
        public GameObject effectObj;
    }

    /// <summary>
    /// AuraAddCharacter checks for an existing entry first, so a character appears here at most
    /// once and never stacks the bonus.
    /// </summary>
    List<AuraObject> auraObjects = new List<AuraObject>();

    public override PassiveType passiveType
    {
        get { return PassiveType.Update; }
    }
    public override string abilityName
    {
        get { return "Divine Aura"; }
    }
    public override string shortDescription
    {
        get { return "Aura of defence"; }
    }

    public override string description
    {
        get { return "Cosmos and nearby allies have extra defence."; }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        //Get message colour
        string colorString = ColourHelper.ColorToHex(textColour);

        return description + "\n\n<color=#" + colorString + ">Defence: +" + Defence(_abilityLevel) + "</color>";
    }



    void Update()
    {
        AuraUpdate();
    }

    public override void Initiate(PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;


        // The collider stays off until StartAuraDelay enables it, so nobody is buffed before the
        // hero itself.
        GetComponent<Collider2D>().enabled = false;
    }

    int Defence(int level)
    {
        // For example, level 3 gives +12 armour.
        return level * 4;
    }

    public void OnTriggerEnter2D(Collider2D col)
    {
        // Entry requires a living hero, a living target on the same team and level above 0. Exit
        // skips the alive checks, so a dead character leaving still loses the bonus if it has an
        // entry.
        if (playerHero.alive)
        {
            GameCharacter gCharacter = col.GetComponent<GameCharacter>();
            if (gCharacter != null)
            {
                if (gCharacter.alive)
                {
                    if (gCharacter.TeamId == playerHero.TeamId)
                    {
                        if (abilityLevel > 0)
                        {
                            AuraAddCharacter(col.transform.gameObject);
                        }
                    }
                }
            }
        }
    }

    public void OnTriggerExit2D(Collider2D col)
    {

        GameCharacter gCharacter = col.GetComponent<GameCharacter>();
        if (gCharacter != null)
        {
            if (gCharacter.TeamId == playerHero.TeamId)
            {
                if (abilityLevel > 0)
                {
                    AuraRemoveCharacter(col.transform.gameObject);
                }
            }
        }
    }

    IEnumerator StartAuraDelay(float delay)
    {
        yield return new WaitForSeconds(delay);

        if (abilityLevel > 0)
        {
            // The hero is added directly, since it is the aura's owner rather than something
            // detected by the trigger.
            AuraAddCharacter(playerHero.gameObject);
        }

        GetComponent<Collider2D>().enabled = true; //Set the collider up the divine aura
    }



    void AuraAddCharacter(GameObject charObj)
    {
      
        //Find index for this character
        int index = auraObjects.IndexOf(auraObjects.Where(obj => obj.characterObj == charObj).FirstOrDefault());
        if (index == -1)
        {
            GameCharacter gChar = charObj.GetComponent<GameCharacter>();
            // Removal subtracts Defence(abilityLevel) at that later time, so the added and
            // subtracted amounts match only while abilityLevel stays the same.
            gChar.Armour = gChar.Armour + Defence(abilityLevel); //Apply defence to character


            if (gChar.CharacterType == GameCharacter.GameCharacterType.Player)
            {
                PlayerCardController.instance.playerCards[gChar.GetComponent<PlayerHero>().playerId].UpdateStatsInGame();
            }

          


            GameObject auraEffectObj = Instantiate(divineAuraEffect, charObj.transform.position, Quaternion.identity);
            // Parenting keeps the effect on the moving character, and Unity destroys it along with
            // the character.
            auraEffectObj.transform.SetParent(charObj.transform);


            AuraObject auraObj = new AuraObject()
            {
                gameChar = charObj.GetComponent<GameCharacter>(),
                characterObj = charObj,
                effectObj = auraEffectObj
            };

            auraObjects.Add(auraObj);
        }
    }

    void AuraRemoveCharacter(GameObject charObj)
    {
        //Find index for this objecct
        int index = auraObjects.IndexOf(auraObjects.Where(obj => obj.characterObj == charObj).FirstOrDefault());
        if(index != -1)
        {
            Destroy(auraObjects[index].effectObj);
            // The stored gameChar is used because charObj may have left the trigger.
            auraObjects[index].gameChar.Armour = auraObjects[index].gameChar.Armour - Defence(abilityLevel); //Remove defence from character

            if (auraObjects[index].gameChar.CharacterType == GameCharacter.GameCharacterType.Player)
            {
                PlayerCardController.instance.playerCards[auraObjects[index].gameChar.GetComponent<PlayerHero>().playerId].UpdateStatsInGame();
            }

            auraObjects.RemoveAt(index);


        }

    }

    void AuraUpdate()
    {

        //Go removal stuffs when a unit dies (In all honestly this is the slowest way to remove these auras, but does remove them)
        auraObjects.RemoveAll(obj => obj.characterObj == null);

        List<AuraObject> removalableObjects = new List<AuraObject>();
        for (int i = 0; i < auraObjects.Count; i++)
        {
            // Dead characters have their effect destroyed and bonus subtracted now. They are only
            // collected here and removed after the loop, so the list is not changed while being
            // indexed.
            if (!auraObjects[i].gameChar.alive)
            {
                removalableObjects.Add(auraObjects[i]);
                Destroy(auraObjects[i].effectObj);
                auraObjects[i].gameChar.Armour = auraObjects[i].gameChar.Armour - Defence(abilityLevel);


                if (auraObjects[i].gameChar.CharacterType == GameCharacter.GameCharacterType.Player)
                {
                    PlayerCardController.instance.playerCards[auraObjects[i].gameChar.GetComponent<PlayerHero>().playerId].UpdateStatsInGame();
                }
            }


        }
        //SHouldn't be anymore with auras, but may as well include the mechanism.
        if (removalableObjects.Count > 0)
        {
            // Except builds a new list without the collected entries.
            auraObjects = auraObjects.Except(removalableObjects).ToList();
        }

      
    }

    public override bool CastAbility()
    {
        StartCoroutine(StartAuraDelay(0.5f));
        // Always returns false after scheduling the delayed aura, and no cooldown is set here.
        return false;
    }

    public override void ApplyPassiveAttack(AttackBase attack)
    {
        
    }
    public override bool ApplyOnHitPassive(AttackBase attack)
    {
        // Returns true without changing the attack.
        return true;
    }
    public override void OnDamageInPassive()
    {
       
    }
    public override void AbilityOnDeath()
    {
        base.AbilityOnDeath();

        //Remove all AuraObjects
        for (int i = 0; i < auraObjects.Count; i++)
        {
            Destroy(auraObjects[i].effectObj);
            auraObjects[i].gameChar.Armour = auraObjects[i].gameChar.Armour - Defence(abilityLevel);

            if (auraObjects[i].gameChar.CharacterType == GameCharacter.GameCharacterType.Player)
            {
                PlayerCardController.instance.playerCards[auraObjects[i].gameChar.GetComponent<PlayerHero>().playerId].UpdateStatsInGame();
            }
        }

        auraObjects.Clear();
    }


    
}
