/*
 * A tier-3 passive item that adds damageBonus to its holder's Damage and piercingBonus to its
 * Piercing. Initiate keeps the character that OnPassive and Remove change, and the two calls
 * mirror each other. For example, with Damage 20, Piercing 0 and bonuses of 6 and 2, OnPassive
 * gives 26 and 2, and Remove returns 20 and 0. No attack or ability effects are produced.
 */
using UnityEngine;

public class ItemPhaseDagger : Item 
{
	public int damageBonus;

	public int piercingBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType 
	{
		get 
		{
			return ItemType.PhaseDagger;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Phase Dagger";
		}
	}

	public override string description 
	{
		get 
		{
			// Joins two lines with a newline. For example, bonuses of 6 and 2 give "+6 Damage" and
			// "+2 Piercing".
			return "+" + damageBonus + " Damage\n"
					+ "+" + piercingBonus + " Piercing."; 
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

	/// <summary>
	/// Only damage has a passive property. Piercing is applied through OnPassive alone, so anything
	/// that sums these properties will not see it.
	/// </summary>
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
		gameCharacter.Damage += damageBonus;
		gameCharacter.Piercing += piercingBonus;
	}

	public override void Remove()
	{
		gameCharacter.Damage -= damageBonus;
		gameCharacter.Piercing -= piercingBonus;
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
