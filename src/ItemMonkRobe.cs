/*
 * Defines a passive item that adds cooldownReduction to the character's AbilitySpeed and
 * armourBonus to its Armour while applied, and subtracts both on removal. Initiate must be called
 * first, as it stores the character those two calls change.
 */
using UnityEngine;

public class ItemMonkRobe : Item
{
    /// <summary>
    /// Added to AbilitySpeed and labelled "Recharge" in the description; both fields are set
    /// outside this class.
    /// </summary>
    public int cooldownReduction;
    public int armourBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemMonkRobe() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.MonkRobe;
        }
    }

    public override string itemName
    {
        get
        {
            return "Monk Robe";
        }
    }

    public override string description
    {
        get
        {
            // With cooldownReduction 10 and armourBonus 2 this gives "+10 Recharge ", a newline,
            // and "+2 Armour".
            return "+" + cooldownReduction + " Recharge " + "\n+" + armourBonus + " Armour";
        }
    }

    public override string Information(Color textColour)
    {
        string hexColour = ColourHelper.ColorToHex(textColour);
        return description;
    }

    public override ItemTier itemTier {
        get {
            return ItemTier.Tier1;
        }
    }

    public override float dropRate
    {
        get
        {
            return 0.3f;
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
            // Only the armour bonus has a passive property; the AbilitySpeed change is visible
            // only through OnPassive.
            return armourBonus;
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
        // Each call adds both bonuses again, so calls must alternate with Remove to leave
        // AbilitySpeed and Armour unchanged overall.
        gameCharacter.AbilitySpeed += cooldownReduction;
        gameCharacter.Armour += armourBonus;
    }

    public override void Remove()
    {
        // Reads the fields at the time of removal, e.g. AbilitySpeed 0 rises to 10 in OnPassive
        // and drops back to 0 here if cooldownReduction is still 10.
        gameCharacter.AbilitySpeed -= cooldownReduction;
        gameCharacter.Armour -= armourBonus;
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
        return null;
    }

    public override void OnAbilityActive(int abilityIndex)
    {

    }

	public override void OnConsume(GameCharacter gameCharacter)
	{

	}
}
