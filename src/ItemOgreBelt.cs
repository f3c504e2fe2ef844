/*
 * Passive item that adds armour and health to the character it is bound to. Initiate stores the
 * character. OnPassive raises MaxHealth and Health by healthBonus and Armour by armourBonus, and
 * Remove subtracts the same amounts in the same order. passiveArmour and passiveHealth report the
 * two bonuses, and the other passive stats are zero. No hook acts on attacks, abilities,
 * activation or consumption.
 */
using UnityEngine;

public class ItemOgreBelt : Item
{

	public int armourBonus;
    public int healthBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.OgreBelt;
		}
	}

	public override string itemName
	{
		get
		{
			return "Ogre Belt";
		}
	}

    public override string description
    {
        get
        {
			// With armourBonus 10 and healthBonus 40 this shows "+10 Armour" and "+40 Health".
			return "+" + armourBonus + " Armour \n+" + healthBonus + " Health";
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

		// OnPassive and Remove dereference this field, so Initiate must come before either.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
        gameCharacter.MaxHealth += healthBonus;
        gameCharacter.Health += healthBonus;
        gameCharacter.Armour += armourBonus;
	}

	public override void Remove()
	{
       	gameCharacter.MaxHealth -= healthBonus;
        // Current health falls by the full bonus no matter how much damage was taken, for example
        // from 25 to -15 with a bonus of 40.
        gameCharacter.Health -= healthBonus;
        gameCharacter.Armour -= armourBonus;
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
