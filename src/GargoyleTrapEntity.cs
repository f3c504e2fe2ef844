/*
 * Drives a gargoyle trap that fires an elemental projectile at a fixed period. Start picks the
 * light colour and period from trapType and randomises the first shot, so traps placed together
 * start out of step. Update counts down and launches FireProjectile, which triggers the matching
 * animation, waits 0.25 seconds, then spawns the projectile 6 units ahead in the facing direction.
 * InstantiateProjectile chooses the prefab, sound, damage and status effect, then initialises the
 * projectile's AttackBase.
 */
using UnityEngine;
using System.Collections;

// Gargoyle statue that shoots elemental projectiles in the direction it faces
public class GargoyleTrapEntity : Trap {

	public Direction facingDirection;
	public Animator anim;

	private float shootTimer;

	/// Projectiles
	public GameObject projFirePrefab;
	public GameObject projPoisonPrefab;
	public GameObject projShockPrefab;
	public GameObject projColdPrefab;

	/// Audio
	public AudioClip fxFireShoot;
	public AudioClip fxColdShoot;
	public AudioClip fxShockShoot;
	public AudioClip fxPoisonShoot;

	/// Light matching the trap element - Fire, Cold, Poison, Other
	public Light pointLight;
	public Color[] lightColours;

	public float shootRate = 3f;


	void Start() {
		SetLightColour();
		SetShootRate();
	}

	void Update() {
		ShootUpdate();
	}


	// Set how often the trap shoots and start at a random point of the cycle
	private void SetShootRate() {
		switch (trapType) {
		case TrapType.Gargoyle_Fire:
			shootRate = 3f;
			break;
		case TrapType.Gargoyle_Cold:
			shootRate = 3f;
			break;
		case TrapType.Gargoyle_Poison:
			// Poison gargoyles fire four times less often than the others.
			shootRate = 12f;
			break;
		default:
			shootRate = 3f;
			break;
		}
		// The first shot comes 0 to shootRate seconds after start, and later shots follow every
		// shootRate seconds.
		shootTimer = Random.Range(0f, shootRate);
	}

	private void SetLightColour() {
		switch (trapType) {
		case TrapType.Gargoyle_Fire:
			pointLight.color = lightColours[0];
			break;
		case TrapType.Gargoyle_Cold:
			pointLight.color = lightColours[1];
			break;
		case TrapType.Gargoyle_Poison:
			pointLight.color = lightColours[2];
			break;
		default:
			// Shock and any other trap type use the last colour.
			pointLight.color = lightColours[3];
			break;
		}
	}

	private void ShootUpdate() {
		shootTimer -= Time.deltaTime;
		if (shootTimer <= 0) {
			// The timer resets before the coroutine starts, so the 0.25 second delay does not
			// shift the cycle.
			shootTimer = shootRate;
			StartCoroutine(FireProjectile());
		}
	}

	// Play the shoot animation, then spawn the projectile in front of the gargoyle
	private IEnumerator FireProjectile() {
		// The trigger name joins the enum names, for example Shoot_Gargoyle_Fire_North, so the
		// Animator needs a trigger for each type and direction.
		anim.SetTrigger("Shoot_" + trapType + "_" + facingDirection);

		yield return new WaitForSeconds(0.25f);

		// Rotation about z points the projectile: 0 for north, -90 for east, 180 for south and 90
		// for west.
		switch (facingDirection) {
		case Direction.North:
			InstantiateProjectile(this.transform.position + new Vector3(0, 6, 0), Quaternion.Euler(new Vector3(0, 0, 0)));
			break;
		case Direction.East:
			InstantiateProjectile(this.transform.position + new Vector3(6, 0, 0), Quaternion.Euler(new Vector3(0, 0, -90)));
			break;
		case Direction.South:
			InstantiateProjectile(this.transform.position + new Vector3(0, -6, 0), Quaternion.Euler(new Vector3(0, 0, 180)));
			break;
		case Direction.West:
			InstantiateProjectile(this.transform.position + new Vector3(-6, 0, 0), Quaternion.Euler(new Vector3(0, 0, 90)));
			break;
		}
	}

	private void InstantiateProjectile(Vector3 position, Quaternion rot) {
		// The fire prefab is the fallback for types outside the four elements, and those types
		// play no sound.
		GameObject prefab = projFirePrefab;

		if (trapType == TrapType.Gargoyle_Fire) {
			prefab = projFirePrefab;
			AudioSourceManager.instance.PlayAudio(fxFireShoot, AudioSourceManager.MixerType.FX);
		} else if (trapType == TrapType.Gargoyle_Poison) {
			prefab = projPoisonPrefab;
			AudioSourceManager.instance.PlayAudio(fxPoisonShoot, AudioSourceManager.MixerType.FX);
		} else if (trapType == TrapType.Gargoyle_Shock) {
			prefab = projShockPrefab;
			AudioSourceManager.instance.PlayAudio(fxShockShoot, AudioSourceManager.MixerType.FX);
		} else if (trapType == TrapType.Gargoyle_Cold) {
			prefab = projColdPrefab;
			AudioSourceManager.instance.PlayAudio(fxColdShoot, AudioSourceManager.MixerType.FX);
		}

		GameObject projectile = Instantiate(prefab, position, rot);
		AttackBase attack = projectile.GetComponent<AttackBase>();

		// Damage and effect level scale with game progress
		int damage = 4;
		int effectLevel = 1;
		if (ApplicationData.CurrentGameData != null && ApplicationData.CurrentGameData.CurrentGameMode == GameMode.ModeType.Gauntlet) {
			int section = ApplicationData.CurrentGameData.DungeonSection;
			int level = ApplicationData.CurrentGameData.DungeonLevel;
			// For example, section 2 level 3 gives (2-1)*3+3+1 = 7 damage and effect level 2, and
			// section 1 level 1 gives 2 damage.
			damage = (section - 1) * 3 + level + 1;
			effectLevel = section;
		} else {
			// Round 0 gives damage 2 and effect level 1, round 2 reaches the effect cap of 3, and
			// round 8 reaches the damage cap of 10. With no game data the defaults of 4 and 1
			// stay.
			if (ApplicationData.CurrentGameData != null)
				damage = Mathf.Clamp(2 + ApplicationData.CurrentGameData.GameRound, 1, 10);
			if (ApplicationData.CurrentGameData != null)
				effectLevel = Mathf.Clamp(1 + ApplicationData.CurrentGameData.GameRound, 1, 3);
		}

		// For non-gargoyle types effectType keeps its default value.
		AttackEffect[] effects = new AttackEffect[] { new AttackEffect() { level = effectLevel } };
		if (trapType == TrapType.Gargoyle_Fire) {
			effects[0].effectType = AttackEffectType.Fire;
		} else if (trapType == TrapType.Gargoyle_Cold) {
			effects[0].effectType = AttackEffectType.Cold;
		} else if (trapType == TrapType.Gargoyle_Shock) {
			effects[0].effectType = AttackEffectType.Shock;
		} else if (trapType == TrapType.Gargoyle_Poison) {
			effects[0].effectType = AttackEffectType.Poison;
		}

		attack.Initialise(GameCharacter.EntityDamageType.GargoyleTrap, facingDirection, null, damage, -1, effects, true);
	}
}
