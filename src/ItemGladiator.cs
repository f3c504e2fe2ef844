/*
 * Defines a passive item that raises the character's Armour by defenceBonus while applied and
 * lowers it by the same amount on removal. Initiate has to run first, as it saves the character
 * reference that OnPassive and Remove use.
 */
using UnityEngine;

public class ItemGladiator : Item
{
    /// <summary>
    /// Applied to Armour and shown in the description as "+N Armour"; it is set outside this class.
    /// </summary>
    public int defenceBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemGladiator() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.Gladiator;
        }
    }

    public override string itemName
    {
        get
        {
            return "Gladiator";
        }
    }

    public override string description
    {
        get
        {
            // With defenceBonus 8 this reads "+8 Armour".
            return "+" + defenceBonus + " Armour";
        }
    }

    public override string Information(Color textColour)
    {
        string hexColour = ColourHelper.ColorToHex(textColour);
        return description;
    }

    public override ItemTier itemTier
    {
        get
        {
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
            return 0;
        }
    }

    public override int passiveArmour
    {
        get
        {
            // Reports the same defenceBonus that OnPassive adds to Armour.
            return defenceBonus;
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
        // Adds once per call; calling again before Remove stacks the bonus, e.g. Armour 10 with
        // bonus 8 becomes 18, then 26.
        gameCharacter.Armour += defenceBonus;
    }

    public override void Remove()
    {
        // Lowers Armour by the current defenceBonus, so Armour 18 returns to 10 when the bonus is
        // still 8.
        gameCharacter.Armour -= defenceBonus;
    }

    public override void OnActive()
    {

    }

    public override AttackEffect[] OnAttackEffects()
    {
        // Returns null instead of an empty array; callers must check before iterating.
        return null;
    }

    public override void OnAttackActive()
    {

    }

    public override AttackEffect[] OnAbilityEffects()
    {
        return null;
    }

    public override void OnAbilityActive(int abilityIndex)
    {

    }

	public override void OnConsume(GameCharacter gameCharacter)
	{

	}
}
