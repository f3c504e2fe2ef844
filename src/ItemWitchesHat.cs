/*
 * Passive item that adds armour and ability speed to the character it is bound to. Initiate stores
 * the character. OnPassive then adds armourBonus to Armour and cooldownRedution to AbilitySpeed,
 * and Remove subtracts both, so the calls must be paired to restore the stats. passiveArmour
 * reports the armour bonus, and no passive property carries the ability speed value. Every attack,
 * ability, active and consume hook does nothing or returns null.
 */
using UnityEngine;

public class ItemWitchesHat : Item
{

	/// <summary>
	/// Shown to the player as Recharge and added to the character's AbilitySpeed.
	/// </summary>
	public int cooldownRedution;
	public int armourBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.WitchesHat;
		}
	}

	public override string itemName
	{
		get
		{
			return "Witches Hat";
		}
	}

    public override string description
    {
        get
        {
			// With cooldownRedution 10 and armourBonus 5 this reads "+10 Recharge" and "+5
			// Armour".
			return "+" + cooldownRedution + " Recharge \n+" + armourBonus + " Armour";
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

		// OnPassive and Remove dereference this field, so Initiate must run before either.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.Armour += armourBonus;
        gameCharacter.AbilitySpeed += cooldownRedution;
	}

	public override void Remove()
	{
		gameCharacter.Armour -= armourBonus;
        gameCharacter.AbilitySpeed -= cooldownRedution;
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
