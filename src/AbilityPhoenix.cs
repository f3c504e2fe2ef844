/*
 * A cast runs a coroutine that cleanses the hero, spawns a phoenix attack object ahead of the
 * facing direction, deactivates the hero and parents it to that object. The attack's damage is the
 * hero's damage plus a level bonus, carrying the hero's item and character effects and, for Drake,
 * a fire effect. After about 0.5 s PhoenixComplete unparents and reactivates the hero and destroys
 * the phoenix. OnDisable also calls it, so an interrupted flight does not leave the hero attached.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityPhoenix : Ability {

	private PlayerHero playerHero;

	public GameObject abilityAttackPhoenixPrefab;
	public GameObject fireBurstEfectObj;

	private GameObject curPhoenixObj;

	public override string abilityName{
		get{
			return "Phoenix";
		}
	}

	public override string shortDescription{
		get{
			return "Fly past and burn foes";
		}
	}

	public override string description{
		get{
			return "Swoop forward and burn enemies. Cleanses Drake of debuffs.";
		}
	}

	public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string hexText = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + hexText + ">Damage: " + Damage(_playerHero.Damage, _abilityLevel) + "</color>";
	}

	public override void Initiate(PlayerHero _playerHero, int _abilityLevel){
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnDisable(){
		StopAllCoroutines();
		PhoenixComplete();
	}

	public override bool CastAbility (){
		if(!CanCast){
			return false;
		}
		curCoolDown = coolDown;
		StartCoroutine(Phoenix());
		return true;
	}

	/// <summary>
	/// Hero damage 10 at level 3 gives 10 + 6 = 16.
	/// </summary>
	private int Damage(int playerDamage, int level){
		return playerDamage + level * 2;
	}

	IEnumerator Phoenix(){
		Vector3 spawnRot = Vector3.zero;
		Vector3 spawnPos = Vector3.zero;
		// The spawn sits 12 units ahead when facing north and 6 units otherwise; the rotation
		// turns the object to face the same way.
		if(playerHero.FacingDirection == Direction.North){
			spawnPos = playerHero.transform.position + new Vector3(0f, 12f, 0f);
			spawnRot = Vector3.zero;
		}else if(playerHero.FacingDirection == Direction.East){
			spawnPos = playerHero.transform.position + new Vector3(6f, 0f, 0f);
			spawnRot = new Vector3(0f, 0f, -90f);
		}else if(playerHero.FacingDirection == Direction.South){
			spawnPos = playerHero.transform.position + new Vector3(0f, -6f, 0f);
			spawnRot = new Vector3(0f, 0f, 180f);
		}else{
			spawnPos = playerHero.transform.position + new Vector3(-6f, 0f, 0f);
			spawnRot = new Vector3(0f, 0f, 90f);
		}

		playerHero.OnCleanse();

		int phoenixDamage = Damage(playerHero.Damage, abilityLevel);

		if(curPhoenixObj != null){
			Destroy(curPhoenixObj);
		}
		curPhoenixObj = Instantiate(abilityAttackPhoenixPrefab, spawnPos, Quaternion.Euler(spawnRot));
		List<AttackEffect> effects = new List<AttackEffect>();
		effects.AddRange(playerHero.GetItemAbilityEffects());
		effects.AddRange(playerHero.GetCharacterAttackEffects());
		// A Drake with slot 0 above zero adds a fire effect at that slot's level.
		if(playerHero.heroType == HeroType.Drake && playerHero.abilityLevels[0] > 0){
			effects.Add(new AttackEffect{ effectType = AttackEffectType.Fire, level = playerHero.abilityLevels[0]});
		}
		AttackBase phoenixAttackBase = curPhoenixObj.GetComponent<AttackBase>();
		phoenixAttackBase.Initialise(playerHero, playerHero.GetComponent<Collider2D>(), phoenixDamage, playerHero.TeamId, effects.ToArray(), false);
		// The hero stays inactive and parented until PhoenixComplete passes true for all three
		// flags.
		playerHero.SetPlayerActive(false, false, false);
		playerHero.transform.SetParent(curPhoenixObj.transform);
		// Fire bursts appear 2, 8 and 14 units below this component's position, once at launch and
		// again at the end.
		Instantiate(fireBurstEfectObj, transform.position + new Vector3(0f, -2f, 0f), Quaternion.identity);
		Instantiate(fireBurstEfectObj, transform.position + new Vector3(0f, -8f, 0f), Quaternion.identity);
		Instantiate(fireBurstEfectObj, transform.position + new Vector3(0f, -14f, 0f), Quaternion.identity);

		float timer = 0.5f;
		while(timer > 0f){
			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		Instantiate(fireBurstEfectObj, transform.position + new Vector3(0f, -2f, 0f), Quaternion.identity);
		Instantiate(fireBurstEfectObj, transform.position + new Vector3(0f, -8f, 0f), Quaternion.identity);
		Instantiate(fireBurstEfectObj, transform.position + new Vector3(0f, -14f, 0f), Quaternion.identity);
		PhoenixComplete();
	}

	/// <summary>
	/// Runs from OnDisable even without a flight in progress, and then still unparents and
	/// reactivates the hero.
	/// </summary>
	private void PhoenixComplete(){
		playerHero.transform.SetParent(null);
		playerHero.SetPlayerActive(true, true, true);
		if(curPhoenixObj != null){
			Destroy(curPhoenixObj);
		}
	}

}
