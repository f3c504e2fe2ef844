/*
 * Passive item that raises the bound character's damage and critical chance by two inspector-set
 * amounts while it is equipped. Initiate stores the character. OnPassive then adds the same two
 * values that Remove subtracts, so each apply needs one matching removal to restore the original
 * stats. passiveDamage reports the damage bonus, and no passive property carries the critical
 * bonus. Every attack, ability, active and consume hook does nothing or returns null.
 */
using UnityEngine;

public class ItemBarbarella : Item
{

	public int damageBonus;
	public int criticalBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.Barbarella;
		}
	}

	public override string itemName
	{
		get
		{
			return "Barbarella";
		}
	}

    public override string description
    {
        get
        {
            // With damageBonus 5 and criticalBonus 10 this reads "+5 Damage" and "+10 Critical
            // Strike" on two lines.
            return "+" + damageBonus + " Damage \n+" + criticalBonus + " Critical Strike";
        }
    }

    /// <summary>
    /// The returned text is description as is, with no colour markup added.
    /// </summary>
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
			return ItemTier.Tier3;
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
	/// itemStack is false, so this count stays at 1 unless it is set here, and no stat in this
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

		// Must run before OnPassive or Remove, because both dereference this field.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.Damage += damageBonus;
		gameCharacter.CriticalChance += criticalBonus;
	}

	public override void Remove()
	{
		gameCharacter.Damage -= damageBonus;
		// Subtracts exactly what OnPassive added. Calling Remove without a prior OnPassive would
		// push both stats below their base values.
		gameCharacter.CriticalChance -= criticalBonus;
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
