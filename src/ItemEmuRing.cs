/*
 * Gives a character a passive item that increases AttackSpeed by attackSpeedBonus while applied
 * and decreases it by the same amount on removal. Initiate stores the target character, and
 * OnPassive and Remove rely on that stored reference.
 */
using UnityEngine;

public class ItemEmuRing : Item
{
    /// <summary>
    /// Assigned by the creator of the item; at 0 it changes nothing and the description shows "+0
    /// Attack Speed".
    /// </summary>
    public int attackSpeedBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemEmuRing() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.EmuRing;
        }
    }

    public override string itemName
    {
        get
        {
            return "Emu Ring";
        }
    }

    public override string description
    {
        get
        {
            // For a bonus of 20 the text is "+20 Attack Speed".
            return "+" + attackSpeedBonus + " Attack Speed";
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
            return 0.1f;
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

    /// <summary>
    /// All four passive stat properties return 0 here, since the attack speed bonus has no property
    /// of its own; it reaches the character only via OnPassive.
    /// </summary>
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
        // Each call adds the bonus again, so OnPassive and Remove must alternate to keep
        // AttackSpeed at its base.
        gameCharacter.AttackSpeed += attackSpeedBonus;
    }

    public override void Remove()
    {
        // Subtracts the current attackSpeedBonus, e.g. AttackSpeed 100 goes to 120 on OnPassive
        // with a bonus of 20 and back to 100 here.
        gameCharacter.AttackSpeed -= attackSpeedBonus;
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
