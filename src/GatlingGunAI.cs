/*
 * Implements a timed turret. Initiate sets its owner, facing, health and firing settings, adds it
 * to the active player entities and enters Seek. While not Dead, each Update runs the state
 * machine and counts the lifetime down. In Seek the turret sweeps between two angles and raycasts
 * for an enemy-team Player or Monster, switching to Attack on a hit. In Attack it fires
 * rate-limited bullets until the tracking time runs out, then returns to Seek. When the lifetime
 * expires or OnDead is triggered, it is unregistered, leaves a wreck and is destroyed after 0.2 s.
 * Stuns are ignored.
 */
using System.Collections.Generic;
using UnityEngine;

public class GatlingGunAI : GameCharacter {

	public GameObject baseSpriteObj;
	public GameObject turretSpriteObj;
	public GameObject bulletSpawnPosObj;

	/// <summary>
	/// In NotActive neither StateUpdate branch runs, but LifeTimer still counts down.
	/// </summary>
	public enum State { NotActive, Seek, Attack, Dead };

	PlayerHero player;
	int abilityLevel;

	State state;
	/// <summary>
	/// Degrees per second; the sign is flipped at each end of the sweep to reverse direction.
	/// </summary>
	float rotSpeed = 50;
	float rotLeftAngle;
	float rotRightAngle;
	bool rotClockwise;
	
	float lifeTime = 20f;
	float curLifeTime;

	float trackingTime = 1f;
	float curTrackingTime;

	public LayerMask fireLayerMask;

	/// <summary>
	/// Seconds between shots while in Attack.
	/// </summary>
	float fireRate = 0.35f;
	float fireTime;

	int ricochetChance;
	public GameObject bulletPrefab;

	public AudioClip fireFx;
	public AudioClip spawnFx;
	public AudioClip deadFx;

	Animator anim;
	
	public GameObject destroyedGunPrefab;

	
	
	public override void OnDisable () {
		base.OnDisable();
		// Any later Update leaves the turret idle until Initiate sets Seek again.
		state = State.NotActive;
	}
	
	public override void Update() {
		base.Update ();

		if( state != State.Dead ) {
			StateUpdate();
			LifeTimer();
		}
	}

	public override void OnStun( float stunDuration ) {
		// Not affected by stun
	}

	public override void OnDead( GameCharacter _killedByGameChar = null ) {
		base.OnDead( _killedByGameChar );
		// Setting Dead stops StateUpdate and LifeTimer during the 0.2 s before destruction.
		state = State.Dead;
		GameCharacterAtlas.instance.activePlayerEntities.Remove(gameObject);
		Instantiate( destroyedGunPrefab, transform.position, Quaternion.identity );
		AudioSourceManager.instance.PlayAudio(deadFx, AudioSourceManager.MixerType.FX);
		Destroy( gameObject, 0.2f );
	}

	public void Initiate( PlayerHero _playerHero, int _abilityLevel, int _ricochetChance ) {
		player = _playerHero;
		abilityLevel = _abilityLevel;

		SetFacingDirection (player.FacingDirection);
		GameCharacterAtlas.instance.activePlayerEntities.Add (gameObject);

		ricochetChance = _ricochetChance;
		
		// Health grows with ability level, so level 2 gives 2 * 5 + 5 = 15.
		Health = abilityLevel * 5 + 5;

		lifeTime = 20f;	
		trackingTime = 1f;

		AudioSourceManager.instance.PlayAudio(spawnFx, AudioSourceManager.MixerType.FX);

		if( anim == null ) {
			anim = GetComponentInChildren<Animator>();
		}

		state = State.Seek;
	}

	private void SetFacingDirection( Direction dir ) {
		FacingDirection = dir;
		baseSpriteObj.GetComponent<SpriteDirection> ().SetSprite (FacingDirection);

		if( FacingDirection == Direction.North ) {
			turretSpriteObj.transform.eulerAngles = Vector3.zero;
			// Each facing sets a window of 15 degrees either side of the turret's base angle. For
			// North it sweeps from 0 up to 15, back down through 0 to 345, and so on.
			rotLeftAngle = 345;
			rotRightAngle = 15;		
		} else if( FacingDirection == Direction.East ) {
			turretSpriteObj.transform.eulerAngles = new Vector3 (0, 0, 270);;
			rotLeftAngle = 255;
			rotRightAngle = 285;	
		} else if( FacingDirection == Direction.South ) {
			turretSpriteObj.transform.eulerAngles = new Vector3 (0, 0, 180);
			rotLeftAngle = 165;
			rotRightAngle = 195;	
		} else {
			turretSpriteObj.transform.eulerAngles = new Vector3 (0, 0, 90);
			rotLeftAngle = 75;
			rotRightAngle = 105;	
		}
	}

	private void StateUpdate () {
		if( state == State.Seek ) {
			ScanForTarget ();
		} else if( state == State.Attack ) {
			TrackTimer ();
			AttackTarget ();
		}
	}

	private void LifeTimer () {
		if( lifeTime > 0 ) {
			lifeTime -= Time.deltaTime;
		} else if( state != State.Dead ) {
			// A lifetime death passes no killer.
			OnDead( null );
		}
	}
	
	private void TrackTimer () {
		// Counts down only while positive. It returns to Seek on the frame it crosses zero and
		// stays non-positive until the next detection adds time.
		if( trackingTime > 0 ) {
			trackingTime -= Time.deltaTime;
			if( trackingTime <= 0 ) {
				state = State.Seek;
			}
		}
	}

	private void ScanForTarget () {
		// The angle is read before rotating. The sweep reverses when it is within 1 degree of the
		// bound it is heading for, starting toward rotRightAngle because rotClockwise starts
		// false.
		float curZ = turretSpriteObj.transform.eulerAngles.z;
		turretSpriteObj.transform.Rotate (turretSpriteObj.transform.forward * Time.deltaTime * rotSpeed);

		if (rotClockwise && Mathf.Abs(curZ - rotLeftAngle) <= 1) {
			rotClockwise = false;			
			rotSpeed = -rotSpeed;
		} else if(!rotClockwise && Mathf.Abs(curZ - rotRightAngle) <= 1){
			rotClockwise = true;			
			rotSpeed = -rotSpeed;
		}

		// Raycast to find target
		RaycastHit2D hit = Physics2D.Raycast ( bulletSpawnPosObj.transform.position, 
		                            bulletSpawnPosObj.transform.up, 1000f, fireLayerMask);

		if( hit.collider != null ) {
			if( hit.collider.tag == "Player" || hit.collider.tag == "Monster" ) {
				if ( hit.collider.GetComponent<GameCharacter>().TeamId != player.TeamId ) {
					// Detection adds 5 s. From the initial 1 s the first attack lasts about 6 s,
					// while later attacks start from a value at or just below zero and last about
					// 5 s.
					trackingTime += 5f;
					state = State.Attack;
				}
			}
		}
	}

	private void AttackTarget () {
		// Fire shot
		if( fireTime > 0 ) {
			fireTime -= Time.deltaTime;
		} else {
			// fireRate is added rather than assigned, so overshoot carries over. For example, a
			// fireTime of -0.02 becomes 0.33 before the next shot.
			fireTime += fireRate;
			AudioSourceManager.instance.PlayAudio(fireFx, AudioSourceManager.MixerType.FX);
			// Bullet strength is ability level plus one, so level 0 shots have strength 1.
			int strength = abilityLevel + 1;

			AttackEffect[] bulletEffect = new AttackEffect[]{ new AttackEffect{ effectType = AttackEffectType.Richochet, inflictRate = ricochetChance } };

			GameObject bullet = Instantiate( bulletPrefab, 
		                                    bulletSpawnPosObj.transform.position, 
		                                    turretSpriteObj.transform.rotation);

			bullet.GetComponent<AttackBase>().Initialise(this, strength, player.TeamId, bulletEffect, false);

			// Accuracy
			Vector3 eulerAngle = bullet.transform.eulerAngles + new Vector3(0,0, Random.Range( -5f, 5f ));
			bullet.transform.eulerAngles = eulerAngle;

			// anim is fetched in Initiate, so Initiate must run before the first shot.
			anim.SetTrigger("fire");
		}
	}

}
