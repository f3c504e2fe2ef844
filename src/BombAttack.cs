/*
 * Timed bomb that explodes into a separate attack object. Initialise stores the attacker and
 * damage data and starts BombTimer, which counts down, shakes the camera, plays the sound, spawns
 * explosionAttack with the stored values and destroys the bomb.
 */
using UnityEngine;
using System.Collections;

public class BombAttack : MonoBehaviour {

	public GameObject explosionAttack;
	public AudioClip fxExplosion;
	
	[HideInInspector]
	public Collider2D attackerCol;
	[HideInInspector]
	public int explosionDamage;
	public AttackEffect[] attackEffects;
	[HideInInspector]
	public int teamId;
	[HideInInspector]
	public GameCharacter gameCharacter;

	public void Initialise (GameCharacter _gameCharacter, Collider2D _attackerCol, int _explosionDamage, int _teamId, float _bombTimer, AttackEffect[] _attackEffects = null) {
		gameCharacter = _gameCharacter;
		attackerCol = _attackerCol;

		// Keeps the bomb from colliding with the character that placed it.
		Physics2D.IgnoreCollision(GetComponent<Collider2D>(), attackerCol);

		explosionDamage = _explosionDamage;
		attackEffects = _attackEffects;
		teamId = _teamId;

		StartCoroutine(BombTimer(_bombTimer));
	}
	
	/// <summary>
	/// Virtual so subclasses can keep the countdown but replace what happens when it runs out.
	/// </summary>
	public virtual IEnumerator BombTimer (float timer) {
		while (timer > 0f) {
			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		CameraShake.instance.ShakeCamera(0.5f);
		AudioSourceManager.instance.PlayAudio(fxExplosion, AudioSourceManager.MixerType.FX);

		GameObject newExplos = Instantiate(explosionAttack, transform.position, Quaternion.identity);
		newExplos.GetComponent<AttackBase>().Initialise(gameCharacter, attackerCol, explosionDamage, teamId, attackEffects, true);
		Destroy(gameObject);
	}
}
