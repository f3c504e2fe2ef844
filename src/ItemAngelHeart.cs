/*
 * Passive item that raises the character's maximum and current health by a fixed bonus and heals
 * the character every two seconds while it is alive. Initiate must run first because it stores the
 * character that OnPassive, Remove and Update all use, and Update does nothing until then.
 * OnPassive and Remove add and subtract the same amounts, so each OnPassive needs a matching
 * Remove. The attack, ability, active and consume hooks return null or do nothing.
 */
using UnityEngine;

public class ItemAngelHeart : Item
{
	public float regenRate;
	public int healthBonus;

	private GameCharacter gameCharacter;

	/// <summary>
	/// Seconds left until the next heal. It starts at 0, so the first heal happens on the first
	/// Update after a live character is bound.
	/// </summary>
	private float regenTime;

	/// <summary>
	/// Multiplies the heal amount. itemStack is false, so the count stays at 1 unless it is set
	/// through itemStackCount.
	/// </summary>
	private int stackCount = 1;


	public override ItemType itemType
	{
		get
		{
			return ItemType.AngelHeart;
		}
	}

	public override string itemName
	{
		get
		{
			return "Angel Heart";
		}
	}

    public override string description
    {
        get
        {
			// A float regenRate prints as is, so regenRate 2.5 with healthBonus 20 shows "+2.5
			// Regeneration" and "+20 Health" on two lines.
			return "+" + regenRate + " Regeneration \n+" + healthBonus + " Health";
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

	//Stackin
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
			return 0;
		}
	}

	public override int passiveHealth
	{
		get
		{
			return healthBonus;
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

		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.MaxHealth += healthBonus;
		gameCharacter.Health += healthBonus;
	}

	public override void Remove()
	{
		gameCharacter.MaxHealth -= healthBonus;
		gameCharacter.Health -= healthBonus;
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

    //Update
    void Update()
	{
		if (gameCharacter != null)
		{
			if (gameCharacter.alive)
			{
				if (regenTime <= 0)
				{
					regenTime = 2;
					// The cast applies to regenRate alone, before the multiply. With regenRate 2.7
					// and stackCount 2 the heal is 2 * 2 = 4, not 5.
					gameCharacter.OnHeal((int)regenRate * stackCount, false);
				}
				else
				{
					regenTime -= Time.deltaTime;
				}
			}
		}
	}
}
