/*
 * Supplies a passive item that passes moveSpeedBonus to the character's ItemAdjustMovePercent and
 * adds armourBonus to Armour, then reverses both on removal with a negated value and a
 * subtraction. Initiate stores the character reference both calls rely on, so it must precede
 * them.
 */
using UnityEngine;

public class ItemPixieBoots : Item
{
    /// <summary>
    /// Both are set outside this class and read afresh by OnPassive and Remove.
    /// </summary>
    public int moveSpeedBonus;
    public int armourBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemPixieBoots() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.PixieBoots;
        }
    }

    public override string itemName
    {
        get
        {
            return "Pixie Boots";
        }
    }

    public override string description
    {
        get
        {
            // For moveSpeedBonus 12 the text is "+12 Move Speed"; armourBonus does not appear in
            // it.
            return "+" + moveSpeedBonus + " Move Speed";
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
            // passiveArmour and passiveMoveSpeed report the two bonuses as stored, before
            // ItemAdjustMovePercent does anything with the speed value.
            return armourBonus;
        }
    }

    public override int passiveMoveSpeed
    {
        get
        {
            return moveSpeedBonus;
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
        // Each call adds again, so OnPassive and Remove must alternate.
        gameCharacter.ItemAdjustMovePercent(moveSpeedBonus);
        gameCharacter.Armour += armourBonus;
    }

    public override void Remove()
    {
        // The negated bonus is passed back, e.g. 12 in OnPassive and -12 here, and Armour falls by
        // the same armourBonus it gained.
        gameCharacter.ItemAdjustMovePercent(-moveSpeedBonus);
        gameCharacter.Armour -= armourBonus;
    }

    public override void OnActive()
    {

    }

    public override AttackEffect[] OnAttackEffects()
    {
        // Callers get null rather than an empty array.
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
