/*
 * A tier-3 item with no stat bonuses that, when its holder is hit, may throw eight fireballs
 * outward in a ring and then wait out a six-second cooldown. OnActive calls Storm, which rolls the
 * chance and starts the cooldown, and FireNovaAbility spawns the projectiles. Update counts
 * curCoolDown down each frame. Initiate must run first to cache the character and its PlayerHero.
 */
using UnityEngine;

public class ItemSunStone : Item 
{
	public int procChance;	
	public AudioClip fxFireNova;
	public int damage;
	public GameObject fireBallPrefab;
    private PlayerHero playerHero;

	private float coolDown = 6f;

	private float curCoolDown = 0;

	private GameCharacter gameCharacter;

	private int stackCount = 1;
	
	void Update()
	{
		if (curCoolDown > 0)
		{
			curCoolDown -= Time.deltaTime;
		}
	}
	
	public override ItemType itemType 
	{
		get 
		{
			return ItemType.SunStone;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Sun Stone";
		}
	}

	public override string description 
	{
		get 
		{
			return "Chance to emit Fire Nova when hit."; 
		}
	}

	public override string Information(Color textColour)
	{
		string colorString = ColourHelper.ColorToHex((Color32)textColour);	
		string returnString = "<color=#" + colorString + ">" + description + "</color>"; 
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
			return ActiveType.OnHitIn;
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
        playerHero = _gameCharacter.GetComponent<PlayerHero>();
	}

	public override void OnPassive()
	{
		
	}

	public override void Remove()
	{

	}
	
	public override void OnConsume(GameCharacter gameCharacter)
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
	
	public override void OnActive()
	{
		Storm();
    }

    private void Storm()
	{
		int randomRoll = UnityEngine.Random.Range(1,101);
		// Makes one roll per hit against a threshold of procChance times the stack count, never
		// below procChance and capped at 50. For example, procChance 15 gives 15, 30 and 45 for
		// one to three copies, and 50 from four copies on.
		if (curCoolDown <= 0 && randomRoll <= Mathf.Clamp(procChance * itemStackCount, procChance, 50)) 
		{
			// The cooldown is set only on success, so a failed roll leaves the next hit free to
			// try again.
			curCoolDown = coolDown;
			FireNovaAbility();
		}
	}

	private void FireNovaAbility()
	{
		AudioSourceManager.instance.PlayAudio(fxFireNova, AudioSourceManager.MixerType.FX);
		playerHero.playerTag.AbilityNotification(itemIcon);

		// Steps of 45 degrees from 0 up to 315 give eight fireballs, each spawned at the hero and
		// rotated about z to its angle.
		for (float angleWalker = 0; angleWalker < 360f; angleWalker += 45)
		{
			GameObject boomerang = Instantiate(fireBallPrefab, playerHero.transform.position, Quaternion.Euler(new Vector3(0,0,angleWalker)));
			AttackEffect[] effects = new AttackEffect[]
			{	
				new AttackEffect()
				{
					effectType = AttackEffectType.Fire,
					level = 3
				},
			};
			// Owner and team come from the cached GameCharacter, while the spawn position comes
			// from the PlayerHero. Each projectile gets its own level-3 fire effect array.
			boomerang.GetComponent<AttackBase>().Initialise(gameCharacter, damage, gameCharacter.TeamId, effects, false);
		}
	}
}
