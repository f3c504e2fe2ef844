/*
 * A tier-3 item that adds armour and, when its holder is hit, may fire a shock bolt in each of
 * four directions and then wait out a six-second cooldown. OnActive leads to Storm, which rolls
 * once per stacked copy and stops at the first success. LightningAbility then spawns the bolts
 * around the cached PlayerHero. Update counts the cooldown down every frame, and Initiate must run
 * first so that the hero and character are set.
 */
using UnityEngine;

public class ItemStormHelm : Item 
{
	public int armourBonus;

	public int procChance;
	public AudioClip fxLightning;
	public int damage = 13;
	public GameObject boltPrefab;
    private PlayerHero playerHero;

	/// <summary>
	/// The number of seconds to wait after a successful proc; Storm copies it into curCoolDown.
	/// </summary>
	private float coolDown = 6;
	public LayerMask boltLayerMask;

	private float curCoolDown = 0;

	private GameCharacter gameCharacter;

	private int stackCount = 1;

	void Update()
	{
		// Counts down only while the value is positive, so it can end slightly below zero, which
		// Storm still treats as ready.
		if (curCoolDown > 0)
		{
			curCoolDown -= Time.deltaTime;
		}
	}
	
	public override ItemType itemType 
	{
		get 
		{
			return ItemType.StormHelm;
		}
	}

	public override string itemName 
	{
		get 
		{
			return "Storm Helm";
		}
	}

	public override string description 
	{
		get 
		{
			return "Chance to emit Shock Nova when Hit."; 
		}
	}

	public override string Information(Color textColour)
	{
		string colorString = ColourHelper.ColorToHex((Color32)textColour);	
		string returnString = "+" + armourBonus + " Armour" + "\n\n<color=#" + colorString + ">" + description + "</color>"; 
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
        playerHero = _gameCharacter.GetComponent<PlayerHero>();
		gameCharacter = _gameCharacter;
	}

	public override void OnPassive()
	{
		gameCharacter.Armour += armourBonus;
	}

	public override void Remove()
	{
		gameCharacter.Armour -= armourBonus;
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
		if (curCoolDown <= 0)
		{
			// Each copy gets its own roll from 1 to 100, so stacks raise the odds with no cap. For
			// example, procChance 20 with two copies gives 1 - 0.8 × 0.8 = 36%.
			for (int i=0; i < stackCount; i++)
			{
				int randomRoll = UnityEngine.Random.Range(1,101);
				if ( curCoolDown <= 0 && randomRoll <= procChance ) 
				{
					curCoolDown = coolDown;
					LightningAbility();
					// Stopping after the first success means at most one nova per trigger, however
					// many copies there are.
					break;
				}
			}
		}
	}

	private void LightningAbility()
	{
		AudioSourceManager.instance.PlayAudio( fxLightning, AudioSourceManager.MixerType.FX );
		playerHero.playerTag.AbilityNotification(itemIcon);

		// One pass per compass direction. Each bolt spawns 24 units from the hero on that axis,
		// rotated 90, 0, -90 or 180 degrees about z for north, east, south and west.
		for (int i=0; i<4; i++)
		{
			Vector3 v = Vector3.zero;
			Vector3 vR = Vector3.zero;
			Direction lDirection = Direction.North;
			if (i==0)
			{
				lDirection = Direction.North;
				vR = new Vector3(0,0,90);
				v = playerHero.transform.position + new Vector3(0, 24, 0);
			}
			else if (i==1)
			{
				lDirection = Direction.East;
				vR = new Vector3(0,0,0);
				v = playerHero.transform.position + new Vector3(24, 0, 0);
			}
			else if (i==2)
			{
				lDirection = Direction.South;
				vR = new Vector3(0,0,-90);
				v = playerHero.transform.position + new Vector3(0, -24, 0);
			}
			else 
			{
				lDirection = Direction.West;
				vR = new Vector3(0,0,180);
				v = playerHero.transform.position + new Vector3(-24, 0, 0);
			}
			
			int distance = 24;
			Vector2 rayStart = playerHero.transform.position;
            // A ray of the same 24-unit length against boltLayerMask skips any direction where
            // something in those layers lies between the hero and the spawn point.
            RaycastHit2D hit = Physics2D.Raycast(rayStart, DirectionHelper.DirectionToPoint(lDirection), distance, boltLayerMask);
            if (hit.collider != null)
				continue;

			int delay = 5;
            AttackEffect[] lAttackEffects = new AttackEffect[]
            {   
                new AttackEffect()
				{
					effectType = AttackEffectType.Shock,
					level = 3
				},
            };

			GameObject bolt = Instantiate(boltPrefab, v, Quaternion.Euler(vR));
			// Each bolt carries the fixed damage, a delay of 5 and a level-3 shock effect, and is
			// tied to the hero's team.
			bolt.GetComponent<LightningParentAttack>().InitiateLightning(playerHero, playerHero.TeamId, damage, delay, lDirection, lAttackEffects);
		}
	}
}
