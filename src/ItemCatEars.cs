/*
 * Supplies a passive item that adds an evasion bonus directly to the character and passes a
 * move-speed bonus to the character's ItemAdjustMovePercent, reversing both on removal. The
 * character is stored by Initiate and reused by OnPassive and Remove, so Initiate must come first.
 */
using UnityEngine;

public class ItemCatEars : Item
{
    /// <summary>
    /// Set from outside; with both at 0 the item leaves Evade unchanged and passes 0 to
    /// ItemAdjustMovePercent.
    /// </summary>
    public int evasionBonus;
    public int moveSpeedBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemCatEars() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.CatEars;
        }
    }

    public override string itemName
    {
        get
        {
            return "Cat Ears";
        }
    }

    public override string description
    {
        get
        {
            // For evasionBonus 10 and moveSpeedBonus 15 this reads "+10 Evasion ", a line break,
            // then "+15 Move Speed".
            return "+" + evasionBonus + " Evasion " + "\n+" + moveSpeedBonus + " Move Speed";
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
            return 0;
        }
    }

    public override int passiveMoveSpeed
    {
        get
        {
            // Reports moveSpeedBonus as given, before ItemAdjustMovePercent does anything with it.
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
        gameCharacter.Evade += evasionBonus;
        // Move speed goes through ItemAdjustMovePercent rather than a direct field change; Remove
        // passes the same amount negated, e.g. 15 here and -15 there.
        gameCharacter.ItemAdjustMovePercent(moveSpeedBonus);
    }

    public override void Remove()
    {
        // Evade drops by the same amount OnPassive added, provided evasionBonus was not changed
        // between the two calls.
        gameCharacter.Evade -= evasionBonus;
        gameCharacter.ItemAdjustMovePercent(-moveSpeedBonus);
    }

    public override void OnActive()
    {

    }

    public override AttackEffect[] OnAttackEffects()
    {
        // Returns null, not an empty array, so callers must test for null.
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
