/*
 * Lets a character carry a passive item that adds a critical-chance bonus and a damage bonus to
 * its stats and takes them back on removal. Initiate stores the character that OnPassive and
 * Remove change, so it must run before either; otherwise they dereference a null field. The
 * attack, ability and consume hooks do nothing.
 */
using UnityEngine;

public class ItemBoneDagger : Item
{
    /// <summary>
    /// Not assigned in this class; whoever creates the item sets both values, and left at 0 they
    /// make OnPassive and Remove change nothing.
    /// </summary>
    public int criticalBonus;
    public int damageBonus;

    GameCharacter gameCharacter;
    int stackCount = 1;

    public ItemBoneDagger() { }

    public override ItemType itemType
    {
        get
        {
            return ItemType.BoneDagger;
        }
    }

    public override string itemName
    {
        get
        {
            return "Bone Dagger";
        }
    }

    public override string description
    {
        get
        {
            // With criticalBonus 5 and damageBonus 3 this reads "+5 Critical Strike ", a line
            // break, then "+3 Damage".
            return "+" + criticalBonus + " Critical Strike " + "\n+" + damageBonus + " Damage";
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
        // Reports only the damage part; the critical bonus has no passive property of its own
        // here.
        get
        {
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
        // Each call adds again, so two calls without a Remove between them count both bonuses
        // twice.
        gameCharacter.CriticalChance += criticalBonus;
        gameCharacter.Damage += damageBonus;
    }

    public override void Remove()
    {
        // Undoes OnPassive exactly only if the bonus fields did not change in between.
        gameCharacter.CriticalChance -= criticalBonus;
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
        return null;
    }

    public override void OnAbilityActive(int abilityIndex)
    {

    }

	public override void OnConsume(GameCharacter gameCharacter)
	{

	}
}
