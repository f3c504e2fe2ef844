/*
 * Passive that may reflect incoming attacks. ApplyOnHitPassive rolls against a level-based percent
 * chance. On success it plays audio, shows a bubble parented to the hero and reflects the attack
 * for the hero's team. The ability cannot be cast, and its attack and on-damage hooks do nothing.
 */
using UnityEngine;

public class AbilityBubble : AbilityPassive {

    public override PassiveType passiveType{
        get{ 
            return PassiveType.OnHitOut;
        }
    }

    public override string abilityName
    {
        get
        {
            return "Bubble";
        }
    }

    public override string shortDescription
    {
        get
        {
            return "Reflect incoming attacks";
        }
    }

    public override string description
    {
        get
        {
            return "Reflect incoming damage back at the attacker.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour) {
        string hexColor = ColourHelper.ColorToHex((Color32)textColour);

        string builtLongDescription = description + "\n\n<color=#" + hexColor + ">Chance: " + BubbleChance(_abilityLevel) + "%</color>";
        return builtLongDescription;
    }

    public AudioClip fxBubble;
    public GameObject bubblePrefab;

    PlayerHero playerHero;

    public override void Initiate(PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;   
    }

    public override bool CastAbility()
    {
        return false;
    }

    /// <summary>
    /// The percent chance grows by 9 per level, so level 3 gives 27. From level 12 on it is 108 or
    /// more, so every roll succeeds.
    /// </summary>
    int BubbleChance(int level) {
        return level * 9;
    }

    public override void ApplyPassiveAttack(AttackBase attack){}

    public override bool ApplyOnHitPassive(AttackBase attack)
    {
        // Returns false only when the attack is reflected; healing attacks and failed rolls return
        // true.
        if (attack.attackBaseType == AttackBase.AttackBaseType.Healing)
        {
            return true;
        }

        // Integer Random.Range excludes the upper bound, so the roll is 1 to 100; at level 3 a
        // roll of 1 to 27 succeeds.
        int chance = Random.Range(1, 101);

        if (chance <= BubbleChance(abilityLevel))
        {
            playerHero.gameCharacterAudio.PlayPlayerAbilityAudio(GameCharacterAudio.Clip.Ability1, playerHero.heroType);
            AudioSourceManager.instance.PlayAudio(fxBubble, AudioSourceManager.MixerType.FX);
            GameObject reflectParticle = Instantiate(bubblePrefab, playerHero.transform.position, Quaternion.identity);
            reflectParticle.transform.SetParent(playerHero.transform);
            attack.ReflectAttack(playerHero.TeamId, playerHero.GetComponent<Collider2D>(), playerHero.GetComponent<GameCharacter>());
            return false;
        }
        return true;
    }

    public override void OnDamageInPassive()
    {
        
    }
}
