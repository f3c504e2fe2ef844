/*
 * A tier-3 item that raises its holder's AbilitySpeed passively and, each time an ability is used,
 * may set that ability's remaining cooldown to half its full cooldown. Initiate caches both the
 * character and its PlayerHero component. OnAbilityActive reads the hero's ability slots, so the
 * holder must carry a PlayerHero. OnPassive adds rechargeBonus and Remove takes it back.
 */
using UnityEngine;

public class ItemLicheMask : Item 
{
	public int procChance;
	public int rechargeBonus;

	private GameCharacter gameCharacter;
    private PlayerHero playerHero;

	private int stackCount = 1;

	public override ItemType itemType 
	{
		get 
		{
			return ItemType.LicheMask;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Liche Mask";
		}
	}

	public override string description 
	{
		get 
		{
			return procChance + "% Chance Ability Cooldowns will be Halved";
		}
	}


	public override string Information(Color textColour)
	{
		string colorString = ColourHelper.ColorToHex((Color32)textColour);	
		string returnString = "+" + rechargeBonus + " Recharge" + "\n\n<color=#" + colorString + ">" + description + "</color>"; 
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


	
	public override ActiveType activeType 
	{
		get 
		{
			return ActiveType.OnAbility;
		}
	}

	public override BaseType baseType 
	{
		get 
		{
			return BaseType.Active;
		}
	}
	


	public override void Initiate(GameCharacter _gameCharacter)
	{
		base.Initiate(_gameCharacter);
		gameCharacter = _gameCharacter;
        playerHero = gameCharacter.GetComponent<PlayerHero>();
	}

	public override void OnPassive()
	{
		gameCharacter.AbilitySpeed += rechargeBonus;
	}

	public override void Remove()
	{
		gameCharacter.AbilitySpeed -= rechargeBonus;
	}
	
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
		// Integer Random.Range excludes its upper bound, so the roll runs from 1 to 100 and a
		// threshold of N succeeds N times in 100.
		int randomRoll = UnityEngine.Random.Range(1,101);
		// The threshold is procChance times the stack count, held between 25 and 50. For example,
		// procChance 10 gives 25 with one or two stacks, 30 with three, and 50 from five stacks
		// on.
		if (randomRoll <= Mathf.Clamp(procChance * itemStackCount, 25, 50))
        {
            // Only indices 1 to 3 match a slot. Any other index changes no cooldown, but a
            // successful roll still shows the notification.
            if (abilityIndex == 1)
            {
                playerHero.ability1.curCoolDown = playerHero.ability1.coolDown * 0.5f;
            }
            else if (abilityIndex == 2)
            {
                playerHero.ability2.curCoolDown = playerHero.ability2.coolDown * 0.5f;
            }
            else if (abilityIndex == 3)
            {
                playerHero.ability3.curCoolDown = playerHero.ability3.coolDown * 0.5f;
            }
			playerHero.playerTag.AbilityNotification(itemIcon);

        }
    }
	
	public override void OnConsume(GameCharacter gameCharacter)
	{

	}
}
