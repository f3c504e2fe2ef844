/*
 * Cycles a spear trap between retracted and extended states. It stays retracted for 3 to 5
 * seconds, a value chosen once in Start, and stays extended for 1 second with its trigger collider
 * on, so only characters entering during that second take damage. Damage grows with the game
 * round.
 */
using UnityEngine;

// Spear trap that extends and retracts on a random interval
public class SpearTrapEntity : Trap {

	private int damage;
	private Animator anim;
	private int rate;
	private float timer;
	private bool isExtended;
	private BoxCollider2D box;

	public AudioClip fxUp;
	public AudioClip fxDown;


	void Start() {
		box = this.GetComponent<BoxCollider2D>();
		rate = Random.Range(3, 6);
		timer = rate;

		if (ApplicationData.CurrentGameData != null)
			damage = Mathf.Clamp(ApplicationData.CurrentGameData.GameRound + 4, 1, 10);
		else
			damage = 4;

		anim = this.gameObject.GetComponentInChildren<Animator>();
	}

	void Update() {
		timer -= Time.deltaTime;
		if (timer <= 0) {
			if (!isExtended)
				Extend();
			else
				Retract();
		}
	}

	private void Extend() {
		anim.SetBool("extend", true);
		AudioSourceManager.instance.PlayAudio(fxUp, AudioSourceManager.MixerType.FX);
		box.enabled = true;
		timer = 1f;
		isExtended = true;
	}

	private void Retract() {
		anim.SetBool("extend", false);
		AudioSourceManager.instance.PlayAudio(fxDown, AudioSourceManager.MixerType.FX);
		box.enabled = false;
		timer = rate;
		isExtended = false;
	}

	// Damage players and monsters touching the extended spears
	void OnTriggerEnter2D(Collider2D col) {
		// Only objects tagged Player or Monster are hit, and they need a GameCharacter component.
		if (col.tag == "Player" || col.tag == "Monster") {
			col.GetComponent<GameCharacter>().OnDamage(GameCharacter.EntityDamageType.SpikeTrap, this.transform, damage, AttackType.Physical, null);
		}
	}
}
