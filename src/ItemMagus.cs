/*
 * A tier-3 passive item that raises its holder's AbilitySpeed by cooldownReduction and its Armour
 * by armourBonus. Initiate stores the character, OnPassive adds both values and Remove subtracts
 * both. Each OnPassive therefore needs exactly one later Remove to leave the stats as they were.
 * The item produces no attack, ability or consume effect, and its stack count does not scale
 * either bonus.
 */
using UnityEngine;

public class ItemMagus : Item 
{
	public int cooldownReduction;
	public int armourBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType 
	{
		get 
		{
			return ItemType.Magus;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Magus";
		}
	}

	public override string description 
	{
		get 
		{
			// Builds two lines, the recharge amount and then the armour bonus. For example, values
			// of 5 and 3 give "5 Recharge" and "+3 Armour".
			return cooldownReduction + " Recharge\n"
					+ "+" + armourBonus + " Armour"; 
		}
	}

	public override string Information(Color textColour)
	{
		string colorString = ColourHelper.ColorToHex((Color32)textColour);	
		string returnString = description; 
		return returnString;
	}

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

	public override int passiveDamage 
	{
		get 
		{
			return 0;
		}
	}

	/// <summary>
	/// Only the armour bonus is reported here. The AbilitySpeed change has no matching passive
	/// property and takes effect only through OnPassive.
	/// </summary>
	public override int passiveArmour 
	{
		get 
		{
			return armourBonus;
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
		gameCharacter.AbilitySpeed += cooldownReduction;
		gameCharacter.Armour += armourBonus;
	}

	public override void Remove()
	{
		gameCharacter.AbilitySpeed -= cooldownReduction;
		gameCharacter.Armour -= armourBonus;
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
