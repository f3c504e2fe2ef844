/*
 * A cast kills any woodkin still alive from the last cast, then spawns one woodkin per ability
 * level around the hero. Each gets level-scaled health, the hero's DamageReduction and AI set to
 * follow the hero. AbilityOnDeath kills the living ones the same way.
 */
using UnityEngine;

public class AbilitySummonWoodkin : Ability {

	private PlayerHero playerHero;

	AttackBase attackBase;
	public AudioClip fxSummon;
	public GameObject woodkinPrefab;
	/// <summary>
	/// Starts empty, so the first cast, or a death before any cast, skips the kill loop.
	/// </summary>
	private GameObject[] curWoodkins = new GameObject[0];

	public override string abilityName{
		get{
			return "Woodkin";
		}
	}

	public override string shortDescription{
		get{
			return "Summon woodkin";
		}
	}

	public override string description{
		get{
			return "Summon a number of woodkin to your aid.";
		}
	}

	public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string hexText = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + hexText + ">Woodkin: " + WoodkinCount(_abilityLevel) + "\nWoodkin Health: " + WoodkinHp(_abilityLevel) + "</color>";
	}

	public override void Initiate(PlayerHero _playerHero, int _abilityLevel){
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	public override bool CastAbility (){
		if(!CanCast){
			return false;
		}
		curCoolDown = coolDown;
		SummonWoodkins();
		return true;
	}

	private int WoodkinCount(int level){
		return level;
	}

	private int WoodkinDamage(int level){
		return 6 + level * 2;
	}

	/// <summary>
	/// Level 2 gives 12 + 24 = 36 health per woodkin.
	/// </summary>
	private int WoodkinHp(int level){
		return 12 + level * 12;
	}

	private void SummonWoodkins(){
		playerHero.abilityInProgress = true;

		if(curWoodkins.Length > 0){
			for(int i = 0; i < curWoodkins.Length; i++){
				GameCharacter attackScript = curWoodkins[i].GetComponent<GameCharacter>();
				// Only living woodkin are sent OnDead.
				if(attackScript.alive){
					attackScript.OnDead(null);
				}
			}
		}

		// Offsets are used in order north, south, east, west, each 6 units out; level 2 fills the
		// first two.
		Vector3[] spawnPositions = new Vector3[4] { new Vector3(0f, 6f, 0f), new Vector3(0f, -6f, 0f), new Vector3(6f, 0f, 0f), new Vector3(-6f, 0f, 0f) };
		curWoodkins = new GameObject[WoodkinCount(abilityLevel)];
		for(int i = 0; i < curWoodkins.Length; i++){
			curWoodkins[i] = Instantiate(woodkinPrefab, playerHero.transform.position + spawnPositions[i], Quaternion.identity);
			GameCharacter enemy = curWoodkins[i].GetComponent<GameCharacter>();
			enemy.Health = WoodkinHp(abilityLevel);
			enemy.MaxHealth = enemy.Health;
			// Copies the hero's reduction, which Bark Skin sets, so the value is fixed at summon
			// time.
			enemy.DamageReduction = playerHero.DamageReduction;
			AIBase aiBase = curWoodkins[i].GetComponent<AIBase>();
			aiBase.SetFollowMaster(playerHero, true, false, true);
			aiBase.SetAITimer(30f);
		}
		playerHero.abilityInProgress = false;
	}

	public override void AbilityOnDeath(){
		if(curWoodkins.Length > 0){
			for(int i = 0; i < curWoodkins.Length; i++){
				GameCharacter attackScript = curWoodkins[i].GetComponent<GameCharacter>();
				if(attackScript.alive){
					attackScript.OnDead(null);
				}
			}
		}
	}

}
