/*
 * Spawns a square hitbox around the hero for the length of the hero's fourth ability animation.
 * CastAbility starts the cooldown and the Cleave coroutine, which plays the arm animation, sound
 * and camera shake, spawns a 26 by 26 hitbox that also reflects projectiles, waits out the
 * animation time and then calls CleaveComplete.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityCleave : Ability {

	private PlayerHero playerHero;
	
	public GameObject attackObj;
	private GameObject curAttackObj;
	private GameCharacterAnimator.AnimationAction animationAction = GameCharacterAnimator.AnimationAction.Ability4;

	public AudioClip fxCleave;

	override public string abilityName { get { return "Cleave"; } }
	
	override public string shortDescription { get { return "Damage all nearby foes"; } }

	override public string description { get { return "Damage and knock back all nearby enemies. Also deflects projectiles."; } }

	override public string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour) {
		string colourHex = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + colourHex + ">Damage: "+Damage(_playerHero.Damage, _abilityLevel)+"</color>";
	}

	override public void Initiate (PlayerHero _playerHero, int _abilityLevel) {
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnDisable () {
		StopAllCoroutines();
		// Stopping the coroutine skips its cleanup, so the hitbox and in-progress flag are cleared
		// here.
		CleaveComplete();
	}

	override public bool CastAbility () {
		if (!CanCast) {
			return false;
		}
		curCoolDown = coolDown;
		StartCoroutine(Cleave());
		return true;
	}

	public int Damage (int playerDamage, int level) {
		// Two extra points per level, e.g. 10 hero damage at level 3 gives 16.
		return playerDamage + ((level) * 2);
	}
	
	public IEnumerator Cleave () {
		playerHero.playerAnimator.animations.SetAnimation(animationAction, GameCharacterAnimator.AnimationType.Arm);
		playerHero.abilityInProgress = true;
		
		AudioSourceManager.instance.PlayAudio(fxCleave, AudioSourceManager.MixerType.FX);

		if (CameraShake.instance != null) {
			CameraShake.instance.ShakeCamera(1f);
		}

		// A recast while an earlier hitbox exists replaces it instead of stacking.
		if (curAttackObj != null) Destroy(curAttackObj);
		
		curAttackObj = Instantiate(attackObj, transform.position, Quaternion.identity);
		// 10*2+6 makes the hitbox 26 by 26 units.
		curAttackObj.GetComponent<BoxCollider2D>().size =	new Vector2(10*2+6, 10*2+6);

		List<AttackEffect> attackEffects = new List<AttackEffect>();
		attackEffects.AddRange(playerHero.GetItemAbilityEffects());
		attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
		attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Persistant });
		attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Reflect });

		curAttackObj.GetComponent<AttackBase>().Initialise(playerHero, Damage(playerHero.Damage, abilityLevel), playerHero.TeamId, attackEffects.ToArray());
		curAttackObj.transform.SetParent(transform);

		attackObj.tag = "Attack";

		// The wait is read from the current animation time, so the hitbox lasts as long as the
		// animation.
		float timer = playerHero.playerAnimator.animations.abillity4Animation.GetCurrentAnimationTime();
		while (timer > 0f) {
			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		CleaveComplete();
	}

	private void CleaveComplete () {
		if (curAttackObj != null) Destroy(curAttackObj);
		playerHero.abilityInProgress = false;
	}
}
