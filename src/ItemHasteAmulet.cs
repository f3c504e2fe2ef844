/*
 * Passive item that raises attack speed and movement speed for the character it is bound to.
 * Initiate stores the character. OnPassive then adds attackSpeedBonus straight to AttackSpeed and
 * passes moveSpeedBonus to ItemAdjustMovePercent. Remove reverses both with a subtraction and a
 * negated value. passiveMoveSpeed reports the move bonus, while no passive property carries the
 * attack speed bonus. The attack, ability, active and consume hooks do nothing or return null.
 */
using UnityEngine;

public class ItemHasteAmulet : Item
{

	public int attackSpeedBonus;
	public int moveSpeedBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.HasteAmulet;
		}
	}

	public override string itemName
	{
		get
		{
			return "Haste Amulet";
		}
	}

	//Description 
	public override string description
	{
		get
		{
            // With attackSpeedBonus 15 and moveSpeedBonus 10 this shows "+15 Attack Speed" and
            // "+10 Move Speed".
            return "+" + attackSpeedBonus + " Attack Speed \n+" + moveSpeedBonus + " Move Speed";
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
	/// itemStack is false, so the count stays at 1 unless it is set here, and neither bonus scales
	/// with it.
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

		// OnPassive and Remove dereference this field, so Initiate must come first.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.AttackSpeed += attackSpeedBonus;
		// Movement goes through ItemAdjustMovePercent instead of a direct field change. Remove
		// passes the negated bonus, for example 10 then -10, to undo it.
		gameCharacter.ItemAdjustMovePercent(moveSpeedBonus);
	}

	public override void Remove()
	{
		gameCharacter.AttackSpeed -= attackSpeedBonus;
		gameCharacter.ItemAdjustMovePercent(-moveSpeedBonus);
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
