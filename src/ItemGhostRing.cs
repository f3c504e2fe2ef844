/*
 * Implements a passive item that adds evasionBonus to the character's Evade and hands
 * moveSpeedBonus to ItemAdjustMovePercent, then reverses both on removal with a subtraction and a
 * negated value. Initiate must run before OnPassive or Remove, because it stores the character
 * both of them modify.
 */
using UnityEngine;

public class ItemGhostRing : Item
{
    /// <summary>
    /// Both are set by whoever creates the item and read again on every OnPassive and Remove call,
    /// so they should not change while the item is applied.
    /// </summary>
    public int evasionBonus;
    public int moveSpeedBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemGhostRing() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.GhostRing;
        }
    }

    public override string itemName
    {
        get
        {
            return "Ghost Ring";
        }
    }

    public override string description
    {
        get
        {
            // For evasionBonus 10 and moveSpeedBonus 15 this gives "+10 Evasion ", a line break,
            // then " +15 Move Speed", whose line starts with a space.
            return "+" + evasionBonus + " Evasion " + "\n +" + moveSpeedBonus + " Move Speed";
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
            // Returns the raw moveSpeedBonus; the evasion bonus has no passive property here.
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
        // Remove passes the negated value, e.g. 15 here and -15 there.
        gameCharacter.ItemAdjustMovePercent(moveSpeedBonus);
    }

    public override void Remove()
    {
        // Keep these lines in step with OnPassive; any stat added there but not taken back here
        // stays on the character.
        gameCharacter.Evade -= evasionBonus;
        gameCharacter.ItemAdjustMovePercent(-moveSpeedBonus);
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
