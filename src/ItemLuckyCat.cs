/*
 * Implements a passive item that raises the character's DropRateIncrease, MaxHealth and Health
 * while applied and takes the same amounts back on removal. Initiate stores the character and, in
 * Gauntlet mode, halves dropRateInc in place, so the description, OnPassive and Remove all see the
 * halved value afterwards. Initiate must therefore run once, before the other two.
 */
using UnityEngine;

public class ItemLuckyCat : Item
{
    /// <summary>
    /// Not readonly: Initiate may halve it, so its value depends on whether Initiate has run.
    /// </summary>
    public int dropRateInc;
    public int healthBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemLuckyCat() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.LuckyCat;
        }
    }

    public override string itemName
    {
        get
        {
            return "Lucky Cat";
        }
    }

    public override string description
    {
        get
        {
            // Shows dropRateInc as it is now, e.g. "+5 Loot Find" before Initiate and "+2 Loot
            // Find" after Initiate in Gauntlet mode.
            return "+" + dropRateInc + " Loot Find";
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
            return 0;
        }
    }

    public override int passiveHealth
    {
        get
        {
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

        // Integer division rounds toward zero: 5 becomes 2 and 1 becomes 0. A second Initiate call
        // would halve the value again.
        if (ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet)
            dropRateInc /= 2;
    }

    public override void OnPassive()
    {
        gameCharacter.DropRateIncrease += dropRateInc;
        // Raising Health along with MaxHealth keeps the missing amount the same, e.g. 40 of 50
        // becomes 50 of 60 with a bonus of 10.
        gameCharacter.MaxHealth += healthBonus;
        gameCharacter.Health += healthBonus;
    }

    public override void Remove()
    {
        // Subtracts the halved value when halving happened, matching what OnPassive added as long
        // as Initiate did not run again in between.
        gameCharacter.DropRateIncrease -= dropRateInc;
        gameCharacter.MaxHealth -= healthBonus;
        gameCharacter.Health -= healthBonus;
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
