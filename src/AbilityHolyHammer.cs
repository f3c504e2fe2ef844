/*
 * Charge ability that dashes the hero forward, surrounded by spinning hammers. CastAbility starts
 * the Charge coroutine, which locks movement and raycasts to find where the dash ends. Charge then
 * spawns the hammers and moves the hero's rigidbody toward that point for about 0.1 s, and
 * ChargeComplete unlocks the hero. The hammers live on in Update through HammerUpdate. They spin
 * with the root, drift outward, gain their attack after a short delay, fade after a longer one and
 * are destroyed by HolyHammersComplete. hammerFadeTime is the shared flag: while it is above zero,
 * the hammers are active.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using XInputDotNetPure;

public class AbilityHolyHammer : Ability
{
	private PlayerHero playerHero;

	public LayerMask chargeLayerMask;

	/// <summary>
	/// Distance per second used to turn elapsed time into charge progress.
	/// </summary>
	private float chargeSpeed = 500f;
	private Vector3 chargeStartPos = new Vector3();
	private Vector3 chargeEndPos = new Vector3();
	private bool isCharging = false;
	private float chargeStartTime;
	private float chargeDistance;

	public AudioClip fxCharge;
	public GameObject hammerPrefab;
	/// <summary>
	/// Starts empty so the loops in HammerUpdate and HolyHammersComplete do nothing before the
	/// first cast.
	/// </summary>
	private GameObject[] holyHammerObjs = new GameObject[0];
	private List<SpriteRenderer> holyHammerSprites = new List<SpriteRenderer>();
	public Transform hammerRootTransform;
	/// <summary>
	/// Seconds the hammers stay fully drawn before fading. InitiateHammers resets it on each cast.
	/// </summary>
	private float hammerFadeDelay = 1.7f;
	private float hammerFadeRate = 0.2f;
	/// <summary>
	/// Seconds after spawning before the hammers' attacks are initialised.
	/// </summary>
	private float hammerColliderDelay;
	/// <summary>
	/// Remaining fade time. It is also used directly as sprite alpha, and anything above zero means
	/// the hammers are active.
	/// </summary>
	private float hammerFadeTime;

	/// <summary>
	/// Degrees per second that the hammer root turns around the z axis.
	/// </summary>
	private float rootRotSpeed = 250f;
	private Vector3 rootRotAxis = new Vector3 (0, 0, 1);




	public override string abilityName {
		get{ return "Holy Hammer"; }
	}

	public override string shortDescription {
		get{ return "Spinning holy hammers"; }
	}

	public override string description {
		get{ return "Charge surrounded by deflecting holy hammers."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string colourHex = ColourHelper.ColorToHex (textColour);
		return description +
		"\n\n<color=#"+colourHex+">"+
		"Hammers: " + HammerCount(_abilityLevel) + 
		"\nDamage: " + HammerDamage(_playerHero.Damage, _abilityLevel) + 
		"</color>";
	}

	void OnDisable(){
		// Ends any charge and destroys any hammers so the hero is not left locked when the ability
		// is disabled.
		ChargeComplete ();
		HolyHammersComplete ();
	}

	public override void Update(){
		base.Update ();
		// Runs the base update first, then advances hammer spin, attack timing and fade each
		// frame.
		HammerUpdate ();
	}

	public override void Initiate ( PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	public override bool CastAbility ()
	{
		if (!CanCast) {
			return false;
		}
		curCoolDown = coolDown;
		StartCoroutine (Charge ());
		return true;
	}

	/// <summary>
	/// One hammer per level. InitiateHammers only sets rotations for levels 1 to 4; at level 0 no
	/// hammers are made, and above 4 the extra rotations stay at zero.
	/// </summary>
	private int HammerCount(int level){
		return level;
	}

	/// <summary>
	/// Integer division: player damage 7 at level 3 gives 3 + 3 = 6.
	/// </summary>
	private int HammerDamage(int playerDamage, int level){
		return playerDamage / 2 + level;
	}
	
	private IEnumerator Charge ()
	{
		playerHero.abilityInProgress = true;
		playerHero.lockMovement = true;

		int length = 48;
		// The LayerMask converts implicitly to its int bit mask for the raycast.
		int obstacleMask = chargeLayerMask;
		Direction curDir = playerHero.FacingDirection;
		Vector2 curDirPoint = DirectionHelper.DirectionToPoint (curDir);

		// With only one ray cast, the first non-Breakable hit is always taken as the nearest.
		float? nearestDistance;
		nearestDistance = null;
		Vector3 hitPos = Vector3.zero;
		bool didRayCastHit = false;

		chargeStartPos = playerHero.transform.position;
		chargeEndPos = Vector3.zero;
		chargeDistance = 0f;
		chargeStartTime = Time.time;
		
		AudioSourceManager.instance.PlayAudio (fxCharge, AudioSourceManager.MixerType.FX);
		
		Vector3 attackPos = Vector3.zero;
		// Puts this object back on its parent's origin; hammers later spawn at this object's
		// position.
		transform.localPosition = attackPos;

		// The obstacle ray is 60 long north or south and 48 east or west, while a clear charge
		// always travels 48.
		int rayLength = 48;
		if (curDir == Direction.North || curDir == Direction.South) {
			rayLength = 60;
		}
		
		Vector2 raySpawn;
		raySpawn = playerHero.transform.position;
		RaycastHit2D hit = Physics2D.Raycast (raySpawn, curDirPoint, rayLength, obstacleMask);
		// Breakable objects are ignored, so a charge toward one runs its full length.
		if (hit.collider != null && hit.collider.tag != "Breakable") {
			if (!nearestDistance.HasValue || (nearestDistance.HasValue && hit.distance < nearestDistance.Value)) {
				nearestDistance = hit.distance;
				// hitPos keeps the hero's coordinate on the other axis, so the charge stays a
				// straight line that stops at the hit point.
				if (curDir == Direction.North || curDir == Direction.South) {
					hitPos = new Vector3 (playerHero.transform.position.x, hit.point.y, 0f);
				} else {
					hitPos = new Vector3 (hit.point.x, playerHero.transform.position.y, 0f);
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
			// With no hit, the end point is 48 steps of the direction from this object's position.
			chargeEndPos = transform.position + (Vector3)curDirPoint * length;
		}
		chargeDistance = Vector3.Distance (playerHero.transform.position, chargeEndPos);

		InitiateHammers ();


		// A zero distance skips movement, which also avoids dividing by zero in fracCharge.
		isCharging = chargeDistance > 0;

		// The dash runs for 0.1 s of fixed-update steps. At speed 500 over 48 units, fracCharge
		// reaches 1 after about 0.096 s. Vector3.Lerp clamps the fraction, so the hero never
		// passes the end point.
		float timer = 0.1f;
		while(timer > 0){
			timer -= Time.deltaTime;
		
			// Movement stops once the hero is within 0.1 of the end point.
			if (isCharging && Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f) {
				float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
				float fracCharge = distCovered / chargeDistance;
				playerHero.playerRigidbody.MovePosition (Vector3.Lerp (chargeStartPos, chargeEndPos, fracCharge));
			}

			yield return new WaitForFixedUpdate ();
		}
		ChargeComplete ();
	}

	/// <summary>
	/// StopAllCoroutines also ends the Charge coroutine when it is called from there, so it must
	/// stay the final step before unlocking the hero.
	/// </summary>
	private void ChargeComplete(){
		StopAllCoroutines ();
		isCharging = false;
		playerHero.abilityInProgress = false;
		playerHero.lockMovement = false;
	}

	public void InitiateHammers(){
		Vector3 rootRot = Vector3.zero;
		// Maps the facing direction to a z rotation, for example east is -90, so that the first
		// hammer points the way the hero faces.
		if (playerHero.FacingDirection == Direction.North){
			rootRot = Vector3.zero;
		}else if (playerHero.FacingDirection == Direction.East){
			rootRot = new Vector3(0,0,-90);
		}else if (playerHero.FacingDirection == Direction.South){
			rootRot = new Vector3(0,0,180);
		}else if (playerHero.FacingDirection == Direction.West){
			rootRot = new Vector3(0,0,90);
		}

		Debug.Log ("this.abilityLevel: "+this.abilityLevel);
		GameObject[] newHolyHammers = new GameObject[HammerCount(abilityLevel)];
		Vector3[] hammerRotations = new Vector3[newHolyHammers.Length];
		// Hammers are spread evenly around the hero: two are 180 degrees apart, three 120 degrees
		// and four 90 degrees.
		if (abilityLevel == 1){
			hammerRotations [0] = rootRot;
		}else if (abilityLevel == 2){
			hammerRotations [0] = rootRot;
			hammerRotations [1] = rootRot + new Vector3 (0, 0, 180);
		}else if (abilityLevel == 3){
			hammerRotations [0] = rootRot;
			hammerRotations [1] = rootRot + new Vector3 (0, 0, 120);
			hammerRotations [2] = rootRot + new Vector3 (0, 0, -120);
		}else if (abilityLevel == 4){
			hammerRotations [0] = rootRot;
			hammerRotations [1] = rootRot + new Vector3 (0, 0, 90);
			hammerRotations [2] = rootRot + new Vector3 (0, 0, 180);
			hammerRotations [3] = rootRot + new Vector3 (0, 0, -90);
		}

		holyHammerSprites = new List<SpriteRenderer> ();
		for (int i = 0; i < newHolyHammers.Length; i++) {
			// Translate works in the hammer's own rotated space, so each hammer sits 20 units out
			// along its own up axis before being parented to the spinning root.
			newHolyHammers[i] = Instantiate(hammerPrefab, transform.position, Quaternion.Euler(hammerRotations[i]));
			newHolyHammers[i].transform.Translate(new Vector3(0,20,0));
			newHolyHammers[i].transform.SetParent(hammerRootTransform);
			// All child sprites are gathered so the fade can set their alpha.
			holyHammerSprites.AddRange(newHolyHammers[i].GetComponentsInChildren<SpriteRenderer>());
		}
		holyHammerObjs = newHolyHammers;

		// Starting hammerFadeTime above zero is what switches HammerUpdate on; the delays restart
		// at 1.7 s and 0.2 s.
		hammerFadeTime = hammerFadeRate;
		hammerFadeDelay = 1.7f;
		hammerColliderDelay = 0.2f;
	}

	private void HammerUpdate(){
		if (hammerFadeTime > 0) {
			hammerRootTransform.Rotate (rootRotAxis * rootRotSpeed * Time.deltaTime);

			if (hammerColliderDelay>0){
				hammerColliderDelay -= Time.deltaTime;
				// The attack is set up only on the frame the delay crosses zero. The effects are
				// read from the hero at that moment, not at cast time.
				if (hammerColliderDelay <= 0){

					List<AttackEffect> attackEffects = new List<AttackEffect>();
					attackEffects.AddRange(playerHero.GetItemAbilityEffects());
					attackEffects.AddRange(playerHero.GetCharacterAttackEffects());

					for (int i = 0; i < holyHammerObjs.Length; i++) {
						// Skips hammers that have already been destroyed.
						if (holyHammerObjs[i] != null) {
							holyHammerObjs[i].GetComponent<AttackBase> ().Initialise (playerHero, playerHero.GetComponent<Collider2D> (), HammerDamage (playerHero.Damage, abilityLevel), playerHero.TeamId, attackEffects.ToArray(), false);
						}
					}                        
				}
			}

			if (hammerFadeDelay > 0) {
				hammerFadeDelay -= Time.deltaTime;
			}else{
				// After the 1.7 s delay, alpha follows the remaining fade time clamped to 0–1: it
				// starts at 0.2 and reaches 0 after another 0.2 s.
				hammerFadeTime -= Time.deltaTime;
				for (int j = 0; j < holyHammerSprites.Count; j++){
					if (holyHammerSprites[j] == null){
						continue;
					}
					Color temp = holyHammerSprites[j].color;
					temp.a = Mathf.Clamp(hammerFadeTime, 0f, 1f);
					holyHammerSprites[j].color = temp;
				}
			}

			// When the fade runs out, the hammers are destroyed and the active flag stays at zero.
			if (hammerFadeTime <= 0){
				HolyHammersComplete();
			}
		}

		// Runs outside the active check, moving each remaining hammer 5 units per second along its
		// local up. Together with the root's spin, this makes the hammers spiral outward.
		for (int i = 0; i < holyHammerObjs.Length; i++) {
			if (holyHammerObjs[i] == null){
				continue;
			}
			holyHammerObjs[i].transform.Translate(Vector3.up * Time.deltaTime * 5f);
		}
	}

	private void HolyHammersComplete(){
		// Zeroing the fade time stops the active block in HammerUpdate. Emptying the array and
		// list leaves nothing for later frames to touch.
		hammerFadeTime = 0;
		for (int i = 0; i < holyHammerObjs.Length; i++) {
			if (holyHammerObjs[i] == null){
				continue;
			}
			Destroy(holyHammerObjs[i]);
		}
		holyHammerObjs = new GameObject[0];
		holyHammerSprites.Clear();
	}

	public override void AbilityOnDeath(){
		// Destroys the hammers first, then ends the charge and unlocks the hero.
		HolyHammersComplete ();
		ChargeComplete ();
	}
}
