/*
 * Passive item that adds a flat damage bonus to the character it is bound to. Initiate stores the
 * character. OnPassive then adds bonusDamage to the character's Damage, and Remove subtracts the
 * same value, so the two calls must come in pairs to leave Damage unchanged overall. passiveDamage
 * reports the same bonus, and the other passive stats are zero. No hook acts on attacks,
 * abilities, activation or consumption.
 */
using UnityEngine;

public class ItemBloodmourne : Item
{

	/// <summary>
	/// Inspector-set amount. It is used in the description, in passiveDamage, and in both the apply
	/// and remove steps.
	/// </summary>
	public int bonusDamage;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.Bloodmourne;
		}
	}

	public override string itemName
	{
		get
		{
			return "Bloodmourne";
		}
	}

    public override string description
    {
        get
        {
            return "+" + bonusDamage + " Damage";
        }
    }

    public override string Information(Color textColour)
    {
        //Convert colour for stat text to hex
        string hexColour = ColourHelper.ColorToHex(textColour);

        // Returns description unchanged, for example "+8 Damage" when bonusDamage is 8.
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

	/// <summary>
	/// itemStack is false, so the count stays at 1 unless it is set here, and the damage bonus
	/// never scales with it.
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

		// OnPassive and Remove dereference this field, so Initiate must be called before either.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.Damage += bonusDamage;
	}

	public override void Remove()
	{
		// Mirrors OnPassive exactly. A second Remove with no OnPassive in between would lower
		// Damage below its base.
		gameCharacter.Damage -= bonusDamage;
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
