/*
 * Passive item that adds piercing and damage to the character it is bound to. Initiate stores the
 * character. OnPassive adds both bonuses, and Remove subtracts the same two values, so the calls
 * must be paired to restore the stats. passiveDamage reports the damage bonus, but no passive
 * property carries piercing. Tier and drop rate are fixed values, and every attack, ability,
 * active and consume hook does nothing or returns null.
 */
using UnityEngine;

public class ItemHuntingSpear : Item
{

	public int piercingBonus;
	public int damageBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.HuntingSpear;
		}
	}

	public override string itemName
	{
		get
		{
			return "Hunting Spear";
		}
	}

    public override string description
    {
        get
        {
            // With piercingBonus 3 and damageBonus 6 this reads "+3 Piercing" and "+6 Damage" on
            // two lines.
            return "+" + piercingBonus + " Piercing \n+" + damageBonus + " Damage"; 
        }
    }

    public override string Information(Color textColour)
    {
        //Convert colour for stat text to hex
        string hexColour = ColourHelper.ColorToHex(textColour);

        string information = description;

        return information;
    }
	//Drop rate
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

	//Stackin
	public override bool itemStack
	{
		get
		{
			return false;
		}
	}

	/// <summary>
	/// itemStack is false, so the count stays at 1 unless it is set here, and no bonus in this
	/// class reads it.
	/// </summary>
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

	//Passive stats
	public override int passiveDamage
	{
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

	//Activation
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

		// OnPassive and Remove dereference this field, so Initiate must be called before either.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.Damage += damageBonus;
        gameCharacter.Piercing += piercingBonus;
	}

	public override void Remove()
	{
		gameCharacter.Damage -= damageBonus;
        // Undoes exactly the two increments from OnPassive, in the same order.
        gameCharacter.Piercing -= piercingBonus;
    }

	//Active effects 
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
