/*
 * Passive item that adds movement speed and attack speed to the character it is bound to. Initiate
 * stores the character. OnPassive passes moveSpeedBonus to ItemAdjustMovePercent and adds
 * attackSpeedBonus to AttackSpeed, and Remove passes the negated move bonus and subtracts the
 * attack bonus. passiveMoveSpeed reports the move bonus, and no passive property carries attack
 * speed. Every attack, ability, active and consume hook does nothing or returns null.
 */
using UnityEngine;

public class ItemPegasusBoots : Item
{

	public int moveSpeedBonus;
	public int attackSpeedBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.PegasusBoots;
		}
	}

	public override string itemName
	{
		get
		{
			return "Pegasus Boots";
		}
	}

    public override string description
    {
        get
        {
			// With moveSpeedBonus 20 and attackSpeedBonus 5 this reads "+20 Move Speed" and "+5
			// Attack Speed".
			return "+" + moveSpeedBonus + " Move Speed \n+" + attackSpeedBonus + " Attack Speed";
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
	/// itemStack is false, so the count stays at 1 unless it is set here, and neither bonus reads
	/// it.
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

		// OnPassive and Remove dereference this field, so Initiate must run first.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.ItemAdjustMovePercent(moveSpeedBonus);
        gameCharacter.AttackSpeed += attackSpeedBonus;
    }

	public override void Remove()
	{
		// The negated value, for example -20 after 20, undoes the adjustment made in OnPassive.
		gameCharacter.ItemAdjustMovePercent(-moveSpeedBonus);
        gameCharacter.AttackSpeed -= attackSpeedBonus;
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
