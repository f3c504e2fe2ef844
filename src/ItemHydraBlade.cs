/*
 * A tier-3 passive item that raises its holder's Damage and AttackSpeed by fixed amounts and adds
 * no attack or ability effects. Initiate caches the character that OnPassive and Remove both
 * change, so Initiate must come first. OnPassive adds both bonuses and Remove subtracts the same
 * two values, which leaves the stats unchanged after one matched pair. Any unmatched extra call
 * shifts the stats by the bonus.
 */
using UnityEngine;

public class ItemHydraBlade : Item 
{
	public int attackSpeedBonus;
	public int damageBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType 
	{
		get 
		{
			return ItemType.HydraBlade;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Hydra Blade";
		}
	}

	public override string description 
	{
		get 
		{
			return "+" + attackSpeedBonus + " Attack Speed \n"
					+ "+" + damageBonus + " Damage";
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
		gameCharacter.AttackSpeed += attackSpeedBonus;
	}

	/// <summary>
	/// Subtracts in the reverse order of OnPassive. Both steps are plain sums, so the order does
	/// not change the result: Damage 20 with a bonus of 5 goes to 25 and back to 20.
	/// </summary>
	public override void Remove()
	{
		gameCharacter.AttackSpeed -= attackSpeedBonus;
		gameCharacter.Damage -= damageBonus;
	}
	
	public override void OnActive()
	{

	}
	
	/// <summary>
	/// Returns null rather than an empty array, so callers get no attack effects from this item.
	/// </summary>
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
