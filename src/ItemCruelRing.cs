/*
 * Defines a passive item that adds damageBonus to the character's Damage while applied and
 * subtracts it on removal. Initiate records the character that the other two calls work on, so it
 * is called before them; the remaining hooks are empty or return null.
 */
using UnityEngine;

public class ItemCruelRing : Item
{
    /// <summary>
    /// Set outside this class; its value drives the description, passiveDamage, OnPassive and
    /// Remove alike.
    /// </summary>
    public int damageBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemCruelRing() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.CruelRing;
        }
    }

    public override string itemName
    {
        get
        {
            return "Cruel Ring";
        }
    }

    public override string description
    {
        get
        {
            // With damageBonus 7 this reads "+7 Damage".
            return "+" + damageBonus + " Damage";
        }
    }

    public override string Information(Color textColour)
    {
        string hexColour = ColourHelper.ColorToHex(textColour);
        return description;
    }

    public override ItemTier itemTier {
        get {
            return ItemTier.Tier2;
        }
    }

    public override float dropRate
    {
        get
        {
            return 0.2f;
        }
    }

    public override bool itemStack
    {
        get
        {
            return false;
        }
    }

    public override int itemStackCount
    {
        get
        {
            return stackCount;
        }
        set
        {
            stackCount = value;
        }
    }

    public override int passiveDamage
    {
        get
        {
            // Matches what OnPassive adds to Damage, so any reader of passiveDamage sees the
            // applied amount.
            return damageBonus;
        }
    }

    public override int passiveArmour
    {
        get
        {
            return 0;
        }
    }

    public override int passiveMoveSpeed
    {
        get
        {
            return 0;
        }
    }

    public override int passiveHealth
    {
        get
        {
            return 0;
        }
    }

    // BASE
    public override ActiveType activeType
    {
        get
        {
            return ActiveType.Null;
        }
    }

    public override BaseType baseType
    {
        get
        {
            return BaseType.Passive;
        }
    }

    public override void Initiate(GameCharacter _gameCharacter)
    {
        base.Initiate(_gameCharacter);

        gameCharacter = _gameCharacter;
    }

    public override void OnPassive()
    {
        // Adds each time it runs; two calls before one Remove leave the bonus counted once extra.
        gameCharacter.Damage += damageBonus;
    }

    public override void Remove()
    {
        // Works on the field stored by Initiate; if Initiate never ran, this throws a
        // NullReferenceException.
        gameCharacter.Damage -= damageBonus;
    }

    public override void OnActive()
    {

    }

    public override AttackEffect[] OnAttackEffects()
    {
        return null;
    }

    public override void OnAttackActive()
    {

    }

    public override AttackEffect[] OnAbilityEffects()
    {
        // Null, not an empty array, is what callers receive.
        return null;
    }

    public override void OnAbilityActive(int abilityIndex)
    {

    }

	public override void OnConsume(GameCharacter gameCharacter)
	{

	}
}
