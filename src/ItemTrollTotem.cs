/*
 * Passive item that raises maximum and current health by a fixed bonus and heals the bound
 * character every two seconds while it is alive. Initiate must run first because it stores the
 * character that OnPassive, Remove and Update use, and Update does nothing until then. This item
 * stacks, and only the heal amount scales with stackCount, while the health bonus is added once.
 * OnPassive and Remove add and subtract the same amounts. Attack, ability, active and consume
 * hooks do nothing or return null.
 */
using UnityEngine;

public class ItemTrollTotem : Item
{
	public float regenRate;
    public int healthBonus;

	private GameCharacter gameCharacter;

	/// <summary>
	/// Seconds until the next heal. It starts at 0, so healing begins on the first Update once a
	/// live character is bound.
	/// </summary>
	private float regenTime;

	/// <summary>
	/// Can rise above 1 through itemStackCount because itemStack is true. Each extra stack adds one
	/// more multiple of the truncated regen rate to every heal.
	/// </summary>
	private int stackCount = 1;


	public override ItemType itemType
	{
		get
		{
			return ItemType.TrollTotem;
		}
	}

	public override string itemName
	{
		get
		{
			return "Troll Totem";
		}
	}

    public override string description
    {
        get
        {
			// A float regenRate prints as is, for example "+1.5 Regeneration" and "+30 Health".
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
			return true;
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
        // Current health drops by the full bonus even if the character is already damaged.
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
				// The timer is reset to 2 before the heal, and it counts down only while the
				// character is alive. Time spent dead pauses the timer.
				if (regenTime <= 0)
				{
					regenTime = 2;
					// The cast truncates regenRate before the multiply. With regenRate 3.9 and
					// stackCount 3 each heal is 3 * 3 = 9.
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
