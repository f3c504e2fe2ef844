/*
 * Runs a summoned bomb that walks away from its summoner and blows up either when its timer runs
 * out or when it touches a living character of another team. Initialise must be called first: it
 * stores the damage data, starts the walk and starts the timer. Both paths lead to
 * TriggerExplosion, which stops the walk, plays a cue and after 0.4 seconds calls Explode to spawn
 * the explosion attack and destroy the bomb.
 */
using UnityEngine;
using System.Collections;

public class ChickenBombAttack : MonoBehaviour
{



	/// <summary>
	/// Set when the fuse starts; only contact checks it, so a further contact cannot start a second
	/// fuse.
	/// </summary>
	bool triggered = false;
	public GameObject explosionAttack;

	GameCharacter gameCharacter;
	int explosionDamage;
	AttackEffect[] attackEffects;
	int teamId;
	Collider2D playerCol;

	GameCharacterAnimator animator;

	RigidNavigator navigator;

	public AudioClip summonFX;
	public AudioClip triggerFX;

	public void Initialise(GameCharacter _gameCharacter, Collider2D _playerCol, int _explosionDamage, int _teamId, float timer, AttackEffect[] _attackEffects)
	{
		AudioSourceManager.instance.PlayAudio (summonFX, AudioSourceManager.MixerType.FX);
		gameCharacter = _gameCharacter;
		playerCol = _playerCol;
		explosionDamage = _explosionDamage;
		teamId = _teamId;
		attackEffects = _attackEffects;
		animator = GetComponentInChildren<GameCharacterAnimator>();

		navigator = GetComponentInChildren<RigidNavigator> ();
		navigator.Initiate (GetComponent<Rigidbody2D> (), _gameCharacter.FacingDirection);
		GetComponent<Collider2D> ().enabled = true;

		animator.animationDirection = navigator.navDirection;
		animator.SetAnimation (GameCharacterAnimator.AnimationAction.Walk, GameCharacterAnimator.AnimationType.Whole, null);

		StartCoroutine (BombTimer (timer));
	}

	void OnDisable()
	{
		StopAllCoroutines ();
	}

	void Update()
	{
		if (navigator != null) 
		{
			animator.animationDirection = navigator.navDirection;
		}
	}

	IEnumerator BombTimer(float duration)
	{
		yield return new WaitForSeconds (duration);
		StartCoroutine (TriggerExplosion ());
	}

	void OnTriggerEnter2D(Collider2D col)
	{
		if (!triggered) 
		{
			if (col.gameObject.tag == "Player" || col.gameObject.tag == "Monster") 
			{
				GameCharacter otherGChar = col.GetComponent<GameCharacter>();
				// Characters with team id -1 and characters on the bomb's own team never set it
				// off.
				if (otherGChar.alive && otherGChar.TeamId != -1 && otherGChar.TeamId != teamId)
				{
					StartCoroutine (TriggerExplosion ());
				}
			}
		}
	}

	IEnumerator TriggerExplosion()
	{
		triggered = true;
		if (navigator != null) 
		{
			navigator.StopNavigator();
		}
		AudioSourceManager.instance.PlayAudio (triggerFX, AudioSourceManager.MixerType.FX);
		yield return new WaitForSeconds(0.4f);
		Explode ();
	}

	void Explode()
	{
		// Stops a pending timer or fuse coroutine, so neither can run again before the object is
		// destroyed.
		StopAllCoroutines ();
		//Camera Shake
		CameraShake.instance.ShakeCamera (0.5f);

		//make attack object
		GameObject attackObject = Instantiate(explosionAttack, transform.position, Quaternion.identity);
		AttackBase attack = attackObject.GetComponent<AttackBase>();
		// The explosion gets the summoner, collider, damage, team and effects that the bomb stored
		// in Initialise.
		attack.Initialise(gameCharacter, playerCol, explosionDamage, teamId, attackEffects, true);

		Destroy(this.gameObject);
	}

}
