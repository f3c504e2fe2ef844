/*
 * A tier-3 item that gives flat bonus damage plus a chance to stun with basic attacks. OnPassive
 * and Remove add bonusDamage to the cached character and take it back. OnAttackEffects hands
 * combat a stun effect whose chance grows with the stack count up to a cap.
 */
using UnityEngine;

public class ItemJuggernaut : Item 
{
	public int procChance;
	public int bonusDamage;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType 
	{
		get 
		{
			return ItemType.Juggernaut;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Juggernaut";
		}
	}

	public override string description 
	{
		get 
		{
			return procChance + "% Chance to Stun with Basic Attacks";
		}
	}

	/// <summary>
	/// The tooltip shows the damage bonus first, then a blank line, then the stun description
	/// wrapped in a rich-text colour tag built from the given colour's hex string.
	/// </summary>
	public override string Information(Color textColour)
	{
		string colorString = ColourHelper.ColorToHex((Color32)textColour);	
		string returnString = "+" + bonusDamage + " Damage" + "\n\n<color=#" + colorString + ">" + description + "</color>"; 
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
			return transform;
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
			return bonusDamage;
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
		gameCharacter.Damage += bonusDamage;
	}

	public override void Remove()
	{
		gameCharacter.Damage -= bonusDamage;
	}
	
	public override void OnActive()
	{

	}
	
	/// <summary>
	/// The stun chance is procChance times stackCount, held between 0 and 25, with a duration of 1.
	/// For example, procChance 10 gives 10 with one stack, 20 with two, and 25 rather than 30 with
	/// three.
	/// </summary>
	public override AttackEffect[] OnAttackEffects()
	{ 
		return new AttackEffect[]
		{ 
			new AttackEffect()
			{
				effectType = AttackEffectType.Stun,
				inflictRate = Mathf.Clamp(procChance * stackCount, 0, 25),
				duration = 1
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
