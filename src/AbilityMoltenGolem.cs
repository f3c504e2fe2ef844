/*
 * Summon ability that drops a meteor in front of the hero and then raises a golem that follows
 * them. CastAbility refuses the cast when a non-Chest obstacle lies within 16 units ahead. The
 * MoltenGolem coroutine kills any earlier golem and shows the meteor. After 0.5 s it shakes the
 * camera and spawns a stunning explosion with fire bursts. After another 0.85 s it spawns the
 * golem with health, damage and an AI timer scaled by ability level. Only the most recent golem is
 * tracked, and it is killed on the next cast or on the hero's death.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityMoltenGolem : Ability
{
	private PlayerHero playerHero;
	public AudioClip fxMeteor;
	public AudioClip[] fxSpawn;
	private AttackBase attackBase;

	public GameObject moltemGolemMonsterPrefab;
	/// <summary>
	/// The latest golem spawned by this ability; it is killed before a new one is made.
	/// </summary>
	private GameObject curMoltenGolemObj;

	public GameObject meteorEffect;
	public GameObject explosionPrefab;
	public GameObject fireBurstEffect;

	public LayerMask castLayerMask;

	public override string abilityName {
		get{ return "Molten Golem"; }
	}

	public override string shortDescription {
		get{ return "Summon a deadly Golem"; }
	}

	public override string description {
		get{ return "Golem that damages and stuns on impact."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string colourHex = ColourHelper.ColorToHex (textColour);
		return description +
		"\n\n<color=#"+colourHex+">" +
		"Golem Damage: " + GolemDamage(_abilityLevel) + 
		"\nGolem Hp: " + GolemHealth(_abilityLevel) +
		"</color>";
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel){
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnDisable(){
		StopAllCoroutines ();
		MoltenGolemComplete ();
	}

	public override bool CastAbility ()
	{
		if (!CanCast) {
			return false;
		}

		Vector2 curDirPoint = DirectionHelper.DirectionToPoint (playerHero.FacingDirection);
		RaycastHit2D hit = Physics2D.Raycast (playerHero.characterCenterTransform.position, curDirPoint, 16f, castLayerMask);
		// A blocked cast returns before the cooldown is set, so nothing is spent.
		if (hit.collider != null && hit.collider.tag != "Chest") {
			return false;
		}

		curCoolDown = coolDown;
		StartCoroutine (MoltenGolem ());
		return true;
	}

	private int GolemDamage(int level){
		// Level 2 gives 9 + 4 = 13 damage.
		return 9 + level * 2;
	}
	
	public int GolemHealth(int level){
		// Level 2 gives 12 + 48 = 60 health.
		return 12 + level * 24;
	}

	private int MeteorDamage(int playerDamage, int level){
		// The meteor adds the ability level to the hero's full damage: damage 10 at level 2 gives
		// 12.
		return playerDamage + level;
	}

	private IEnumerator MoltenGolem(){
		playerHero.abilityInProgress = true;
		AudioSourceManager.instance.PlayAudio (fxMeteor, AudioSourceManager.MixerType.FX);

		// Only one golem at a time: a living earlier golem is killed through OnDead with a null
		// argument.
		if (curMoltenGolemObj != null && curMoltenGolemObj.GetComponent<GameCharacter>().alive){
			curMoltenGolemObj.GetComponent<GameCharacter>().OnDead(null);
		}
		
		Vector3 spawnPos = Vector3.zero;
		// The meteor lands 12 units ahead of the character centre, or only 6 units when facing
		// south.
		if (playerHero.FacingDirection == Direction.North) {
			spawnPos = playerHero.characterCenterTransform.position + new Vector3(0,12,0);
		}else if (playerHero.FacingDirection == Direction.East) {	
			spawnPos = playerHero.characterCenterTransform.position + new Vector3(12,0,0);
		}else if (playerHero.FacingDirection == Direction.South) {//South is the bottom of the screen, along the screens y axis
			spawnPos = playerHero.characterCenterTransform.position + new Vector3(0,-6,0);
		}else {
			spawnPos = playerHero.characterCenterTransform.position + new Vector3(-12,0,0);
		}
		GameObject newMeteor = Instantiate (meteorEffect, spawnPos, Quaternion.identity);
		// Waits about 0.5 s, counted in frame time while yielding fixed-update steps, before the
		// impact.
		float meteorTimer = 0.5f;
		while (meteorTimer > 0) {
			meteorTimer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		
		if (CameraShake.instance != null) {
			CameraShake.instance.ShakeCamera (0.25f);
		}
		
		int meteorExplosDamage = MeteorDamage(playerHero.Damage, abilityLevel);
		GameObject newExplos = Instantiate (explosionPrefab, spawnPos, Quaternion.identity);
		AttackBase meteorAttack = newExplos.GetComponent<AttackBase> ();

		List<AttackEffect> attackEffects = new List<AttackEffect>();
		attackEffects.AddRange(playerHero.GetItemAbilityEffects());
		attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
		// The impact adds a 0.5 s stun with an inflict rate of 100 after the hero's item and
		// character effects.
		attackEffects.Add (new AttackEffect { effectType = AttackEffectType.Stun, duration = 0.5f, inflictRate = 100 });


		meteorAttack.Initialise (playerHero, meteorExplosDamage, playerHero.TeamId, attackEffects.ToArray(), true);


		// Five fire bursts: one at the impact point and one 10 units away along each axis.
		Instantiate (fireBurstEffect, spawnPos, Quaternion.identity);
		Instantiate (fireBurstEffect, spawnPos + new Vector3(0,10,0), Quaternion.identity);
		Instantiate (fireBurstEffect, spawnPos + new Vector3(0,-10,0), Quaternion.identity);
		Instantiate (fireBurstEffect, spawnPos + new Vector3(10,0,0), Quaternion.identity);
		Instantiate (fireBurstEffect, spawnPos + new Vector3(-10,0,0), Quaternion.identity);

		yield return new WaitForSeconds (0.85f);

		// The golem spawns 6.5 units below the impact point.
		curMoltenGolemObj = Instantiate (moltemGolemMonsterPrefab, spawnPos + new Vector3 (0, -6.5f, 0), Quaternion.identity);

		GameCharacter golemCharacter = curMoltenGolemObj.GetComponent<GameCharacter> ();
		golemCharacter.Health = GolemHealth (abilityLevel);
		golemCharacter.Damage = GolemDamage (abilityLevel);

		AIBase golemAI = curMoltenGolemObj.GetComponent<AIBase> ();
		golemAI.SetFollowMaster (playerHero, true, false, false);
		// The AI timer grows by 5 per level: level 2 gives 20.
		golemAI.SetAITimer (10 + abilityLevel * 5);

		// Random.Range with int bounds excludes the upper bound, so any index of the clip array
		// can be picked.
		AudioSourceManager.instance.PlayAudio(fxSpawn[UnityEngine.Random.Range(0, fxSpawn.Length)], AudioSourceManager.MixerType.FXLoud);

		// The hero stays marked busy for the whole sequence, about 1.35 s, unless OnDisable clears
		// the flag earlier.
		MoltenGolemComplete ();
	}

	private void MoltenGolemComplete ()
	{
		playerHero.abilityInProgress = false;
	}

	public override void AbilityOnDeath(){
		// Kills the golem and drops the reference only while the golem is alive.
		if (curMoltenGolemObj != null && curMoltenGolemObj.GetComponent<GameCharacter>().alive){
			curMoltenGolemObj.GetComponent<GameCharacter>().OnDead(null);
			curMoltenGolemObj = null;
		}
	}
}
