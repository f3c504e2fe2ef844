/*
 * Dashes the hero forward in its facing direction while carrying a damaging hitbox. CastAbility
 * checks and starts the cooldown, then runs Charge, which locks the hero, finds the end point with
 * one raycast, spawns the attack object and moves the rigidbody for 0.1 seconds. ChargeComplete
 * destroys the hitbox and releases the hero's locks, both at the end of the coroutine and from
 * OnDisable.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityCharge : Ability {

	public LayerMask chargeLayerMask;
	private PlayerHero playerHero;
	
	/// <summary>
	/// Units per second along the path; at 1000 even a 60-unit charge takes 0.06 seconds, inside
	/// the 0.1-second move window.
	/// </summary>
	private float chargeSpeed = 1000f;
	
	public GameObject attackObj;
	private GameObject curAttackObj;

	private	Vector3 chargeStartPos, chargeEndPos;
	private bool isCharging;
	private float chargeStartTime, chargeDistance;

	public AudioClip fxCharge;

	override public string abilityName { get { return "Charge"; } }
	
	override public string shortDescription { get { return "Charge down enemies"; } }

	override public string description { get { return "Charge forward damaging all peasants in the way."; } }

	override public string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour) {
		string colourHex = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + colourHex + ">Damage: "+Damage(_playerHero.Damage, _abilityLevel)+"</color>";
	}

	override public void Initiate (PlayerHero _playerHero, int _abilityLevel) {
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnEnable () {
		
	}

	void OnDisable () {
		// Stopping the coroutine skips its own ChargeComplete, so it is called here to destroy the
		// hitbox and unlock the hero.
		StopAllCoroutines();
		ChargeComplete();
	}

	override public bool CastAbility () {
		if (!CanCast) {
			return false;
		}
		curCoolDown = coolDown;
		StartCoroutine(Charge());
		return true;
	}

	public int Damage (int playerDamage, int level) {
		// One extra point per level, e.g. 10 hero damage at level 2 gives 12.
		return playerDamage + ((level) * 1);
	}
	
	IEnumerator Charge () {
		playerHero.abilityInProgress = true;
		playerHero.lockMovement = true;

		int obstacleMask = chargeLayerMask;
		Direction curDir = playerHero.FacingDirection;
		Vector2 curDirPoint = DirectionHelper.DirectionToPoint(curDir);

		// obstacle detection - fire a ray to find nearest hit:
		float? nearestDistance = null;
		Vector3 hitPos = Vector3.zero;
		bool didRayCastHit = false;
		chargeStartPos = playerHero.transform.position;
		chargeEndPos = Vector3.zero;
		chargeDistance = 0f;

		chargeStartTime = Time.time;

		AudioSourceManager.instance.PlayAudio(fxCharge, AudioSourceManager.MixerType.FX);
	      
		int rayLength = 48;
		// Vertical charges reach 60 units, horizontal ones 48.
		if ((curDir == Direction.North) || (curDir == Direction.South)) rayLength = 60;
		Vector2 raySpawn = playerHero.transform.position;
		RaycastHit2D hit = Physics2D.Raycast(raySpawn, curDirPoint, rayLength, obstacleMask);
		// Colliders tagged Breakable don't stop the charge, so the hero runs through them to the
		// full length.
		if (hit.collider != null && hit.collider.tag != "Breakable") {
			if ((!nearestDistance.HasValue) || (nearestDistance.HasValue && hit.distance < nearestDistance.Value)) {
				nearestDistance = hit.distance;
				if ((curDir == Direction.North) || (curDir == Direction.South)) {
					// Keeping the hero's cross-axis coordinate holds the charge to a straight line
					// that stops at the hit point.
					hitPos = new Vector3(playerHero.transform.position.x, hit.point.y, 0f);
				}
				else {
					hitPos = new Vector3(hit.point.x, playerHero.transform.position.y, 0f);
				}
				didRayCastHit = true;
			}
		}

		// calc end point:
		if (didRayCastHit) {
			if (curDir == Direction.North) chargeEndPos = hitPos;
			else if (curDir == Direction.South) chargeEndPos = hitPos;
			else chargeEndPos = hitPos;
		}
		else {
			chargeEndPos = transform.position + ((Vector3)curDirPoint * 48);
		}

		// calc charge distance:
		chargeDistance = Vector3.Distance(playerHero.transform.position, chargeEndPos);

		if (curAttackObj != null) Destroy(curAttackObj);
		
		curAttackObj = Instantiate(attackObj, transform.position, Quaternion.identity);

		List<AttackEffect> attackEffects = new List<AttackEffect>();
		attackEffects.AddRange(playerHero.GetItemAbilityEffects());
		attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
		attackEffects.Add(new AttackEffect { effectType = AttackEffectType.Persistant });
		curAttackObj.GetComponent<AttackBase>().Initialise(playerHero, Damage(playerHero.Damage, abilityLevel), playerHero.TeamId, attackEffects.ToArray());

		// Parenting makes the hitbox follow this object's transform during the dash.
		curAttackObj.transform.SetParent(transform);

		// move char:
		isCharging = (chargeDistance > 0f);
		float timer = 0.1f;
		while (timer > 0) {
			timer -= Time.deltaTime;
			// Movement stops within 0.1 of the end point; the fraction can pass 1 but Lerp clamps
			// it, e.g. 48 units at 1000 per second reach 0.5 after 0.024 s and the end after 0.048
			// s.
			if (isCharging && (Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f)) {
				float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
				float fracCharge = distCovered / chargeDistance;
				playerHero.playerRigidbody.MovePosition(Vector3.Lerp(chargeStartPos, chargeEndPos, fracCharge));
			}
			yield return new WaitForFixedUpdate();
		}
		ChargeComplete();
	}

	private void ChargeComplete () {
		if (curAttackObj != null) Destroy(curAttackObj);
		isCharging = false;

		playerHero.abilityInProgress = false;
		playerHero.lockMovement = false;
	}
}
