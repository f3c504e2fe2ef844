/*
 * A tier-3 item that adds a flat damage bonus to its holder and grants lifesteal through an attack
 * effect rather than through a stat. Initiate stores the character, OnPassive adds damageBonus to
 * its Damage, and Remove takes the same amount back. The two calls must stay paired, or the bonus
 * is counted twice or removed twice. Lifesteal reaches combat only through OnAttackEffects.
 */
using UnityEngine;

public class ItemHunger : Item 
{
	public int lifesteal;
	public int damageBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType 
	{
		get 
		{
			return ItemType.Hunger;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Hunger";
		}
	}

	public override string description 
	{
		get 
		{
			return "+" + lifesteal + "% Lifesteal \n"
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

	/// <summary>
	/// Reports the same damageBonus that OnPassive applies, so the damage shown and the damage
	/// applied match.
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
			return BaseType.AttackEffectPassive;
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
	}

	public override void Remove()
	{
		gameCharacter.Damage -= damageBonus;
	}
	
	public override void OnActive()
	{

	}
	
	/// <summary>
	/// Builds a fresh one-element array on each call, with lifesteal as the inflict rate. The rate
	/// is not scaled by stackCount, so a lifesteal of 10 stays 10 whatever the count.
	/// </summary>
	public override AttackEffect[] OnAttackEffects()
	{ 
		return new AttackEffect[]
		{ 
			new AttackEffect()
			{
				effectType = AttackEffectType.LifeSteal,
				inflictRate = lifesteal
			}
		};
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
