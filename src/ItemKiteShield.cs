/*
 * Passive item that raises block, armour and health for the character it is bound to. Initiate
 * stores the character. OnPassive adds blockBonus, armourBonus and healthBonus, with the health
 * bonus going to both Health and MaxHealth, and Remove subtracts every one of these. passiveArmour
 * and passiveHealth report their bonuses, and no passive property carries block. Every attack,
 * ability, active and consume hook does nothing or returns null.
 */
using UnityEngine;

public class ItemKiteShield : Item
{

	public int blockBonus;
	public int armourBonus;
    public int healthBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.KiteShield;
		}
	}

	public override string itemName
	{
		get
		{
			return "Kite Shield";
		}
	}

    public override string description
    {
        get
        {
			// Three lines, for example "+5 Block", "+10 Armour" and "+50 Health".
			return "+" + blockBonus + " Block \n+" + armourBonus + " Armour\n+" + healthBonus + " Health";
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
			return 0.3f;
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
	/// itemStack is false, so the count stays at 1 unless it is set here, and none of the three
	/// bonuses scales with it.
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

		// OnPassive and Remove dereference this field, so Initiate must run first.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.Block += blockBonus;
		gameCharacter.Armour += armourBonus;
        // Current health here is raised before maximum health, and Remove follows the same order
        // when it takes the bonus away.
        gameCharacter.Health += healthBonus;
        gameCharacter.MaxHealth += healthBonus;

    }

	public override void Remove()
	{
		gameCharacter.Block -= blockBonus;
		gameCharacter.Armour -= armourBonus;
        // Current health drops by the full bonus even if the character is already damaged, for
        // example from 30 to -20 with a bonus of 50.
        gameCharacter.Health -= healthBonus;
        gameCharacter.MaxHealth -= healthBonus;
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
