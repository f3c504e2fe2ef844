/*
 * Passive item that gives the bound character extra evasion and a lifesteal effect on attacks.
 * Initiate stores the character. OnPassive and Remove add and subtract evasionBonus on Evade.
 * Lifesteal is never applied as a stat; it is delivered only through OnAttackEffects, which
 * matches the AttackEffectPassive base type. Every passive stat property reports zero, and the
 * other hooks do nothing or return null.
 */
using UnityEngine;

public class ItemVampiricCloak : Item
{

	/// <summary>
	/// Becomes the inflictRate of the LifeSteal effect, not a character stat.
	/// </summary>
	public int lifesteal;
	public int evasionBonus;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	public override ItemType itemType
	{
		get
		{
			return ItemType.VampiricCloak;
		}
	}

	public override string itemName
	{
		get
		{
			return "Vampiric Cloak";
		}
	}

	//Description 
	public override string description
	{
		get
		{
			// With lifesteal 10 and evasionBonus 5 this shows "+10 Lifesteal" and "+5 Evasion".
			return "+" + lifesteal + " Lifesteal \n+" + evasionBonus + " Evasion";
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
	/// itemStack is false, so the count stays at 1 unless it is set here, and neither the evasion
	/// nor the lifesteal value scales with it.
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
			return BaseType.AttackEffectPassive;
		}
	}

	public override void Initiate(GameCharacter _gameCharacter)
	{
		base.Initiate(_gameCharacter);

		// OnPassive and Remove dereference this field, so Initiate must come first.
		gameCharacter = _gameCharacter;
	}

	//Effects
	public override void OnPassive()
	{
		gameCharacter.Evade += evasionBonus;
	}

	public override void Remove()
	{
		gameCharacter.Evade -= evasionBonus;
	}

	//Active effects 
	public override void OnActive()
	{

	}

	public override AttackEffect[] OnAttackEffects()
	{
		// A new one-element array is built on every call, so the returned effect carries the
		// current lifesteal value. Changes made by a caller do not carry over to the next call.
		AttackEffect[] attackEffects = new AttackEffect[1];

		attackEffects[0] = new AttackEffect();
		attackEffects[0].effectType = AttackEffectType.LifeSteal;
		attackEffects[0].inflictRate = lifesteal;

		return attackEffects;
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
