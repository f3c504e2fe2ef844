/*
 * Passive ability with no active cast. It adds a Cold effect, at this ability's level, to each
 * attack handed to ApplyPassiveAttack, and reports its slow as five percent per level.
 */
using UnityEngine;

public class AbilityFrostArrows : AbilityPassive
{
    public override PassiveType passiveType
    {
        get {
            return PassiveType.Attack;
        }
    }

    public override string abilityName
    {
        get {
            return "Frost Arrows";
        }
    }

    public override string shortDescription
    {
        get {
            return "Slow enemies to a crawl";
        }
    }

    public override string description
    {
        get {
            return "Your arrows slow enemies to a crawl.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        string hexColor = ColourHelper.ColorToHex (textColour);
        return description + 
            "\n\n<color=#" + hexColor + ">Slow: " + Slow(_abilityLevel) 
            + "% </color>";
    }

    public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
    {
        // Only the level is kept; the hero argument is not stored because no member here uses it.
        abilityLevel = _abilityLevel;
    }

    private int Slow(int level)
    {
        // Level 3 gives 15, shown as a percentage.
        return level * 5;
    }

    public override bool CastAbility()
    {
        // Always false, since a passive never casts.
        return false;
    }

    public override void ApplyPassiveAttack(AttackBase attack)
    {
        // The effect copies the current abilityLevel, so a later Initiate changes future attacks
        // but not ones already modified.
        attack.attackEffects.Add( new AttackEffect(){ effectType = AttackEffectType.Cold, level = abilityLevel} );
    }

    public override bool ApplyOnHitPassive(AttackBase attack)
    {
        //not implemented
        return true;
    }

    public override void OnDamageInPassive()
    { 
        //not implemented
    }
}
