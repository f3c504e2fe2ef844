/*
 * A tier-3 passive item that adds a fixed armourBonus to its holder's Armour and does nothing
 * else. Initiate stores the character, OnPassive adds the bonus and Remove subtracts it, so the
 * two must be called in matched pairs. For example, Armour 10 with a bonus of 4 reads 14 after
 * OnPassive and 10 again after Remove. The stat is not scaled by the stack count, and the attack,
 * ability and consume hooks return null or do nothing.
 */
using UnityEngine;

public class ItemLionGuard : Item 
{
	public int armourBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType 
	{
		get 
		{
			return ItemType.LionGuard;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Lion Guard";
		}
	}

	public override string description 
	{
		get 
		{
			return "+" + armourBonus + " Armour"; 
		}
	}

	/// <summary>
	/// Returns the description alone, with no colour tag added.
	/// </summary>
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
	/// Reports the same armourBonus that OnPassive applies, so the value shown and the value given
	/// agree.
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
		gameCharacter.Armour += armourBonus;
	}

	public override void Remove()
	{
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
