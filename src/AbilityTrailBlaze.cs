/*
 * A cast dashes the hero along its facing direction, stopping short of the nearest obstacle found
 * by a fan of parallel raycasts, then leaves a line of fire attack objects along the path. Charge
 * sets abilityInProgress, stores chargeStartPos and chargeEndPos, spawns a team-indexed trail
 * effect on the hero and moves it for about 0.1 s. FireWall then reads those stored positions.
 * ChargeComplete clears the in-progress flags and also runs from OnDisable.
 */
using System.Collections;
using UnityEngine;

public class AbilityTrailBlaze : Ability {

	private PlayerHero playerHero;

	public GameObject[] chargeEffects;
	public GameObject abilityAttackFirePrefab;

	/// <summary>
	/// Units per second in the dash lerp; the longest dash, 48 units, needs about 0.096 s, just
	/// inside the 0.1 s loop.
	/// </summary>
	private float chargeSpeed = 500f;
	private Vector3 chargeStartPos;
	private Vector3 chargeEndPos;
	private bool isCharging;
	private float chargeStartTime;
	private float chargeDistance;

	public AudioClip fxCharge;

	/// <summary>
	/// Damage passed to every fire object FireWall spawns.
	/// </summary>
	public int fireDamage = 1;

	public override string abilityName{
		get{
			return "Trail Blaze";
		}
	}

	public override string shortDescription{
		get{
			return "No description set.";
		}
	}

	public override string description{
		get{
			return "No description set.";
		}
	}

	public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string hexText = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + hexText + ">Damage: not set</color>";
	}

	public override void Initiate(PlayerHero _playerHero, int _abilityLevel){
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnDisable(){
		StopAllCoroutines();
		ChargeComplete();
	}

	public override bool CastAbility (){
		if(!CanCast){
			return false;
		}
		curCoolDown = coolDown;
		StartCoroutine(Charge());
		return true;
	}

	IEnumerator Charge(){
		playerHero.abilityInProgress = true;

		// Only colliders on layer 10 block the dash.
		int obstacleMask = 1 << 10;
		Direction curDir = playerHero.FacingDirection;
		Vector2 curDirPoint = DirectionHelper.DirectionToPoint(curDir);
		float? nearestDistance = null;
		Vector3 hitPos = Vector3.zero;
		bool didRayCastHit = false;

		chargeStartPos = playerHero.transform.position;
		chargeEndPos = Vector3.zero;
		chargeDistance = 0f;
		chargeStartTime = Time.time;
		AudioSourceManager.instance.PlayAudio(fxCharge, AudioSourceManager.MixerType.FX);

		Vector3 attackPos = new Vector3(6f * curDirPoint.x, 10f * curDirPoint.y, 0f);
		transform.localPosition = attackPos;

		if(curDir == Direction.North || curDir == Direction.South){
			int rayLength = 60;
			// Nine rays from -6 to +6 across the hero's x; the nearest qualifying hit wins.
			for(float i = -6f; i <= 6f; i += 1.5f){
				Vector2 raySpawn = new Vector2(playerHero.transform.position.x + i, playerHero.transform.position.y);
				RaycastHit2D hit = Physics2D.Raycast(raySpawn, curDirPoint, rayLength, obstacleMask);
				if(hit.collider != null && hit.collider.tag != "Breakable"){
					if(!nearestDistance.HasValue || (nearestDistance.HasValue && hit.distance < nearestDistance.Value)){
						nearestDistance = hit.distance;
						// The hero's x is kept so the dash stays on a straight line.
						hitPos = new Vector3(playerHero.transform.position.x, hit.point.y, 0f);
						didRayCastHit = true;
					}
				}
			}
		}else{
			int rayLength = 48;
			// Ten rays from -11 to 9.25 along the hero's y, since the next step, 11.5, exceeds 11.
			for(float i = -11f; i <= 11f; i += 2.25f){
				Vector2 raySpawn = new Vector2(playerHero.transform.position.x, playerHero.transform.position.y + i);
				RaycastHit2D hit = Physics2D.Raycast(raySpawn, curDirPoint, rayLength, obstacleMask);
				if(hit.collider != null && hit.collider.tag != "Breakable"){
					if(!nearestDistance.HasValue || (nearestDistance.HasValue && hit.distance < nearestDistance.Value)){
						nearestDistance = hit.distance;
						hitPos = new Vector3(hit.point.x, playerHero.transform.position.y, 0f);
						didRayCastHit = true;
					}
				}
			}
		}

		if(didRayCastHit){
			if(curDir == Direction.North){
				// Stops short of the obstacle: 24 units short when facing north and 12 units short
				// otherwise, but never behind the hero.
				chargeEndPos = hitPos - (Vector3)curDirPoint * Mathf.Min(24f, nearestDistance.Value);
			}else if(curDir == Direction.South){
				chargeEndPos = hitPos - (Vector3)curDirPoint * Mathf.Min(12f, nearestDistance.Value);
			}else{
				chargeEndPos = hitPos - (Vector3)curDirPoint * Mathf.Min(12f, nearestDistance.Value);
			}
		}else{
			// With no hit, the end point is 48 units from the hero's position.
			chargeEndPos = playerHero.transform.position + (Vector3)curDirPoint * 48f;
		}
		// Also the length FireWall covers.
		chargeDistance = Vector3.Distance(playerHero.transform.position, chargeEndPos);

		float particleRot = 0f;
		Vector3 particleSpawnPos;
		if(curDir == Direction.North){
			particleSpawnPos = playerHero.transform.position + new Vector3(0f, -6f, 0f);
			particleRot = 180f;
		}else if(curDir == Direction.South){
			particleSpawnPos = playerHero.transform.position + new Vector3(0f, 6f, 0f);
			particleRot = 0f;
		}else if(curDir == Direction.East){
			particleSpawnPos = playerHero.transform.position + new Vector3(-6f, 0f, 0f);
			particleRot = 90f;
		}else{
			particleSpawnPos = playerHero.transform.position + new Vector3(6f, 0f, 0f);
			particleRot = -90f;
		}
		// One effect per team, indexed by TeamId; the parenting below keeps it on the hero during
		// the dash.
		GameObject newParticle = Instantiate(chargeEffects[playerHero.TeamId], particleSpawnPos, Quaternion.Euler(new Vector3(0f, 0f, particleRot)));
        newParticle.transform.parent = playerHero.transform;

		// A zero distance skips movement and avoids dividing by zero; FireWall's loop then runs no
		// times.
		isCharging = chargeDistance > 0f;
		float timer = 0.1f;
		while(timer > 0f){
			timer -= Time.deltaTime;
			// Lerp clamps fractions above 1, so late frames hold the hero on chargeEndPos.
			if(isCharging && Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f){
				float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
				float fracCharge = distCovered / chargeDistance;
				playerHero.playerRigidbody.MovePosition(Vector3.Lerp(chargeStartPos, chargeEndPos, fracCharge));
			}
			yield return new WaitForFixedUpdate();
		}
		// Fire is laid between the planned start and end points, not the position the hero
		// actually reached.
		FireWall(chargeDistance);
		ChargeComplete();
	}

	private void ChargeComplete(){
		isCharging = false;
		playerHero.abilityInProgress = false;
	}

	private void FireWall(float _chargeDistance){
		// One fire every 9.6 units: a 30-unit dash gives fractions 0, 0.32, 0.64 and 0.96, so fire
		// begins at the start point and stops short of the end.
		for(float i = 0f; i < _chargeDistance; i += 9.6f){
			Vector3 spawnPos = Vector3.Lerp(chargeStartPos, chargeEndPos, (1f/_chargeDistance) * i);
			GameObject newFireObj = Instantiate(abilityAttackFirePrefab, spawnPos, Quaternion.identity);
			// Lifetime is set to level + 2, so level 1 gives 3.
			newFireObj.GetComponent<SelfDestroy>().timer = abilityLevel + 2;
			
			// Drake passes an effects array, holding a fire effect at slot 0's level or empty when
			// that level is zero; other heroes use the overload without effects.
			if(playerHero.heroType == HeroType.Drake){
				AttackBase newFireScript = newFireObj.GetComponent<AttackBase>();
				AttackEffect[] effects = new AttackEffect[0];
				if(playerHero.heroType == HeroType.Drake && playerHero.abilityLevels[0] > 0){
					effects = new AttackEffect[1];
					effects[0] = new AttackEffect{ effectType = AttackEffectType.Fire, level = playerHero.abilityLevels[0]};
				}
				newFireScript.Initialise(playerHero, playerHero.GetComponent<Collider2D>(), fireDamage, playerHero.TeamId, effects);
			}else{
				newFireObj.GetComponent<AttackBase>().Initialise(playerHero, playerHero.GetComponent<Collider2D>(), fireDamage, playerHero.TeamId);
			}
		}
	}

}
