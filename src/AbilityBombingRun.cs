/*
 * Runs a short dash in the facing direction that drops bombs at the start point. Casting spends
 * the cooldown and starts the BombingRun coroutine. The coroutine locks movement, enables this
 * object's collider, raycasts to find the end point, spawns the bombs, and then moves the hero's
 * rigidbody toward the end point for 0.1 seconds. BombingRunComplete releases the locks, and it
 * runs both when the dash ends and in OnDisable, so an interrupted dash does not leave the hero
 * locked.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AbilityBombingRun : Ability
{
	private PlayerHero playerHero;
	public LayerMask chargeLayerMask;
	public AudioClip fxBombingRun;
	private AttackBase attackBase;
	public GameObject bombAttackPrefab;
	private Vector3 chargeStartPos;
	private Vector3 chargeEndPos;
	private bool isCharging;
	private float chargeStartTime;
	private float chargeDistance;
	/// <summary>
	/// This is in units per second, so a 48-unit dash reaches its end in about 0.048 seconds, well
	/// inside the 0.1-second loop.
	/// </summary>
	private float chargeSpeed = 1000.0f;

	public override string abilityName {
		get { return "Bombing Run"; }
	}

	public override string shortDescription {
		get { return "Throw bombs and run"; }
	}

	public override string description {
		get { return "Quick dash leaving bombs in your stead."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string hex = ColourHelper.ColorToHex (textColour);
		string damageText = "<color=#" + hex + ">Bombs: " + BombCount (_abilityLevel) + "\nDamage: " + BombDamage (_playerHero.Damage, _abilityLevel) + "</color>";
		string fullText = description + "\n\n" + damageText;
		return fullText;
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
		// The collider stays off between casts and is on only during the dash; the AttackBase gets
		// the hero's team.
		GetComponent<Collider2D> ().enabled = false;
		GetComponent<AttackBase>().teamId = playerHero.TeamId;
	}

	void OnDisable ()
	{
		StopAllCoroutines ();
		BombingRunComplete ();
	}

	public override bool CastAbility ()
	{
		if (!CanCast)
			return false;
		
		curCoolDown = coolDown;
		StartCoroutine (BombingRun ());

		return true;
	}

	private int BombCount (int level)
	{
		return level;
	}

	private int BombDamage (int playerDamage, int level)
	{
		return playerDamage;
	}

	private IEnumerator BombingRun ()
	{
		playerHero.abilityInProgress = true;
		playerHero.lockMovement = true;
		GetComponent<Collider2D> ().enabled = true;
		AudioSourceManager.instance.PlayAudio (fxBombingRun, AudioSourceManager.MixerType.FX);

		int obstacleMask = chargeLayerMask;

		Direction curDir = playerHero.FacingDirection;
		Vector2 curDirPoint = DirectionHelper.DirectionToPoint (curDir);
		float? nearestDistance = null;
		Vector3 hitPos = Vector3.zero;
		bool didRayCastHit = false;
		chargeStartPos = playerHero.transform.position;
		chargeEndPos = Vector3.zero;
		chargeDistance = 0.0f;
		chargeStartTime = Time.time;
		// This offsets the attack collider ahead of the hero: 6 units sideways for east or west,
		// 10 units vertically for north or south.
		Vector3 attackPos = new Vector3 (6.0f * curDirPoint.x, 10.0f * curDirPoint.y, 0.0f);
		transform.localPosition = attackPos;
		int rayLength = 48;
		// Vertical dashes reach 60 units, and horizontal dashes reach 48.
		if (curDir == Direction.North || curDir == Direction.South) {
			rayLength = 60;
		}

		Vector2 raySpawn = playerHero.transform.position;
		RaycastHit2D hit = Physics2D.Raycast (raySpawn, curDirPoint, rayLength, obstacleMask);
		// A hit on a Breakable-tagged collider counts as no hit, so the dash runs its full length;
		// only the first collider on the ray is returned.
		if (hit.collider != null && hit.collider.tag != "Breakable") {
			if (nearestDistance == null || (nearestDistance != null && hit.distance < (float)nearestDistance)) {
				nearestDistance = hit.distance;
				if (curDir == Direction.North || curDir == Direction.South) {
					// The hero's coordinate on the cross axis is kept, so the dash stays on a
					// straight line along the facing axis.
					hitPos = new Vector3 (playerHero.transform.position.x, hit.point.y, 0.0f);
				} else {
					hitPos = new Vector3 (hit.point.x, playerHero.transform.position.y, 0.0f);
				}
				didRayCastHit = true;
			}
		}

		if (didRayCastHit) {
			if (curDir == Direction.North) {
				chargeEndPos = hitPos;
			} else if (curDir == Direction.South) {
				chargeEndPos = hitPos;
			} else {
				chargeEndPos = hitPos;
			}
		} else {
			// If nothing blocks the path, the end point is the full ray length along the facing
			// direction.
			chargeEndPos = playerHero.transform.position + (Vector3)curDirPoint * rayLength;
		}

		chargeDistance = Vector3.Distance (playerHero.transform.position, chargeEndPos);

		float particleRot = 0.0f;
		Vector3 particleSpawnPos;
		if (curDir == Direction.North) {
			particleSpawnPos = playerHero.transform.position + (new Vector3 (0.0f, -6.0f, 0.0f));
			particleRot = 180.0f;
		} else if (curDir == Direction.South) {
			particleSpawnPos = playerHero.transform.position + (new Vector3 (0.0f, 6.0f, 0.0f));
			particleRot = 0.0f;
		} else if (curDir == Direction.East) {
			particleSpawnPos = playerHero.transform.position + (new Vector3 (-6.0f, 0.0f, 0.0f));
			particleRot = 90.0f;
		} else {
			particleSpawnPos = playerHero.transform.position + (new Vector3 (6.0f, 0.0f, 0.0f));
			particleRot = -90.0f;
		}

		// A zero distance skips the movement, which also avoids dividing by zero in fracCharge.
		isCharging = chargeDistance > 0.0f;

		// Bombs are dropped before any movement, so they spawn at the dash's start position.
		DropBombs ();

		float timer = 0.1f;
		while (timer > 0.0f) {
			timer -= Time.deltaTime;
			if (isCharging && Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f) {
				// Progress comes from the time since the start, not from the frame count.
				// Vector3.Lerp clamps fractions above 1, so the hero stops exactly at
				// chargeEndPos.
				float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
				float fracCharge = distCovered / chargeDistance;
				playerHero.playerRigidbody.MovePosition (Vector3.Lerp (chargeStartPos, chargeEndPos, fracCharge));
			}
			// Waiting for the fixed update keeps each MovePosition in step with the physics step.
			yield return new WaitForFixedUpdate ();
		}
		GetComponent<Collider2D> ().enabled = false;
		BombingRunComplete ();
	}

	private void BombingRunComplete ()
	{
		playerHero.abilityInProgress = false;
		playerHero.lockMovement = false;
	}

	private void DropBombs ()
	{
		int bombDamage = BombDamage (playerHero.Damage, abilityLevel);
		// There is one bomb per ability level. Each is pushed in a random direction inside the
		// unit square, scaled by 2500.
		for (int i = 0; i < BombCount (abilityLevel); i++) {
			Vector2 bombDir = new Vector2 (Random.Range (-1.0f, 1.0f), Random.Range (-1.0f, 1.0f));
			GameObject newBomb = Instantiate (bombAttackPrefab, playerHero.transform.position, Quaternion.identity);
			newBomb.GetComponent<Rigidbody2D> ().AddForce (bombDir * 2500.0f);

			List<AttackEffect> allEffects = new List<AttackEffect> ();
			allEffects.AddRange (playerHero.GetItemAbilityEffects ());
			allEffects.AddRange (playerHero.GetCharacterAttackEffects ());
			// The fifth argument grows by 0.3 per bomb, so three bombs get 1.0, 1.3 and 1.6. The
			// effect list is built fresh for each bomb.
			newBomb.GetComponent <BombAttack> ().Initialise (playerHero, playerHero.GetComponent<Collider2D> (), bombDamage, playerHero.TeamId, 1.0f + (0.3f * i), allEffects.ToArray ());
		}
	}
}
