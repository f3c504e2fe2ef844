/*
 * Held bomb that becomes a live physics object when released. Initialise enables the collider and
 * rigidbody simulation, ignores the thrower's collider, switches the animation to its released
 * state and starts BombTimer; when the countdown ends Explode plays every explosion sound, shakes
 * the camera, spawns explosionAttack and destroys the bomb.
 */
using UnityEngine;
using System.Collections;

public class BoomerBombAttack : MonoBehaviour {

	public GameObject explosionAttack;
	public AudioClip[] fxExplosion;
	public BoomerBombAnimate boomerBombAnimate;
	
	[HideInInspector]
	public Collider2D attackerCol;
	[HideInInspector]
	public int explosionDamage;
	[HideInInspector]
	public AttackEffect[] attackEffects;
	[HideInInspector]
	public int teamId;
	[HideInInspector]
	public GameCharacter gameCharacter;

	public void Initialise (GameCharacter _gameCharacter, Collider2D _attackerCol, int _explosionDamage, int _teamId, float _bombTimer, AttackEffect[] _attackEffects = null) {
		gameCharacter = _gameCharacter;
		attackerCol = _attackerCol;

		GetComponent<Collider2D>().enabled = true;
		// Turning off kinematic lets the physics simulation move the bomb.
		GetComponent<Rigidbody2D>().isKinematic = false;

		Physics2D.IgnoreCollision(GetComponent<Collider2D>(), attackerCol);

		boomerBombAnimate.BombReleased();

		explosionDamage = _explosionDamage;
		attackEffects = _attackEffects;
		teamId = -1;

		StartCoroutine(BombTimer(_bombTimer));
	}

	public virtual IEnumerator BombTimer (float timer) {
		while (timer > 0f) {
			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}

		Explode();
	}

	/// <summary>
	/// Virtual so variants can replace the explosion while reusing the countdown.
	/// </summary>
	public virtual void Explode () {
		foreach(var sound in fxExplosion) {
			AudioSourceManager.instance.PlayAudio(sound, AudioSourceManager.MixerType.FX);
		}	
		
		CameraShake.instance.ShakeCamera(0.5f);

		GameObject newExplos = Instantiate(explosionAttack, transform.position, Quaternion.identity);
		newExplos.GetComponent<AttackBase>().Initialise(gameCharacter, attackerCol, explosionDamage, teamId, attackEffects, true);
		Destroy(gameObject);
	}   
}
