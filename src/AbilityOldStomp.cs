/*
 * Stun field around the hero that is switched on briefly per cast. Initiate sets up the AttackBase
 * once with zero damage and a 2-second stun and hides the child animator; each cast shakes the
 * camera, plays the sound and animation and enables the collider for 0.2 seconds, after which
 * StompComplete switches it off again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

[RequireComponent(typeof(AttackBase))]
[RequireComponent(typeof(Collider2D))]

public class AbilityOldStomp : Ability {

	private PlayerHero playerHero;

	public AudioClip fxStomp;
	
	private AttackBase attackBase;
	private Animator animator;
	private bool stompRunning;

	override public string abilityName { get { return "Stomp"; } }
	
	override public string shortDescription { get { return "No description set."; } }

	override public string description { get { return "No description set."; } }

	override public string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour) {
		string colourHex = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + colourHex + ">Damage: not set</color>";
	}

	override public void Initiate (PlayerHero _playerHero, int _abilityLevel) {
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
		
		attackBase = GetComponent<AttackBase>();
		// Cast doesn't call Initialise again, so this stun effect set here is what every stomp
		// carries.
		AttackEffect[] _attackEffects = new AttackEffect[] { new AttackEffect { effectType = AttackEffectType.Stun, inflictRate = 100, duration = 2f } };
		attackBase.Initialise(playerHero, playerHero.GetComponent<Collider2D>(), 0, playerHero.TeamId, _attackEffects);

		animator = GetComponentInChildren<Animator>();
		animator.StopPlayback();
		animator.gameObject.SetActive(false);
	}
	
	void OnEnable () {
		// The collider starts disabled each time the object is enabled, so it is off outside a
		// stomp.
		GetComponent<Collider2D>().enabled = false;
 	}

	void OnDisable () {
		// Cleanup runs only for an interrupted stomp; stompRunning is set at the coroutine's start
		// and cleared in StompComplete.
		if (stompRunning) {
			StompComplete();
		}
	}
	
	override public bool CastAbility () {
		if (!CanCast) {
			return false;
		}
		curCoolDown = coolDown;
		StartCoroutine(Stomp());
		return true;
	}

	IEnumerator Stomp () {
		stompRunning = true;
		playerHero.abilityInProgress = true;

		if (CameraShake.instance != null) {
			CameraShake.instance.ShakeCamera(1f);
		}

		AudioSourceManager.instance.PlayAudio(fxStomp, AudioSourceManager.MixerType.FX);

		animator.gameObject.SetActive(true);
		animator.playbackTime = 0f;
		animator.StartPlayback();

		GetComponent<Collider2D>().enabled = true;

		float timer = 0.2f;
		while (timer > 0f) {
			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		StompComplete();
	}

	private void StompComplete () {
		stompRunning = false;
		playerHero.abilityInProgress = false;
		GetComponent<Collider2D>().enabled = false;

		animator.StopPlayback();
	}
}
