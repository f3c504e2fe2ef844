/*
 * Defines a passive item that raises a character's Armour, MaxHealth and Health by set bonuses
 * while applied and lowers all three by the same amounts on removal. Initiate saves the character
 * that OnPassive and Remove modify, so it must be called first.
 */
using UnityEngine;

public class ItemSkullCap : Item
{
    /// <summary>
    /// Set outside this class and read again on each OnPassive and Remove call.
    /// </summary>
    public int armourBonus;
    public int healthBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemSkullCap() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.SkullCap;
        }
    }

    public override string itemName
    {
        get
        {
            return "Skull Cap";
        }
    }

    public override string description
    {
        get
        {
            // With armourBonus 2 and healthBonus 10 the text is "+2 Armour ", a newline, and "+10
            // Health".
            return "+" + armourBonus + " Armour " + "\n+" + healthBonus + " Health";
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
            // Reports healthBonus, which OnPassive applies to both MaxHealth and Health.
            return healthBonus;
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
        gameCharacter.Armour += armourBonus;
        // Health rises with MaxHealth so the missing amount is unchanged, e.g. 30 of 50 becomes 40
        // of 60 with a bonus of 10.
        gameCharacter.MaxHealth += healthBonus;
        gameCharacter.Health += healthBonus;
    }

    public override void Remove()
    {
        gameCharacter.Armour -= armourBonus;
        gameCharacter.MaxHealth -= healthBonus;
        // Health falls by the full bonus whatever its current value, e.g. 40 of 60 returns to 30
        // of 50.
        gameCharacter.Health -= healthBonus;
    }

    public override void OnActive()
    {

    }

    public override AttackEffect[] OnAttackEffects()
    {
        // Null, not an empty array, is returned.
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
