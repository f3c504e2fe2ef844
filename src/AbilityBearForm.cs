/*
 * A cast starts a short dash along the facing direction, ending at the first non-breakable hit
 * within the ray or at the ray's full length, and turns the hero into a bear on the way. Bear form
 * adds damage and health, enlarges the hero's circle collider and swaps the main attack for an
 * instance of the bear attack prefab. BearUpdate counts the form down, and ExitBearForm undoes
 * those changes on timeout, on death or from AbilityOnDeath. Initiate must run first, since it
 * captures the hero and its default main attack object.
 */
using UnityEngine;
using System.Collections;

public class AbilityBearForm : Ability {

	private PlayerHero playerHero;

	/// <summary>
	/// Units per second fed into the dash lerp; a 48-unit dash reaches its end after about 0.048 s,
	/// inside the 0.1 s dash loop.
	/// </summary>
	private float chargeSpeed = 1000f;
	public LayerMask chargeLayerMask;
	private Vector3 chargeStartPos;
	private Vector3 chargeEndPos;
	private bool isCharging;
	private float chargeStartTime;
	private float chargeDistance;
	public AudioClip fxBearCharge;

	private bool isBear;
	/// <summary>
	/// Seconds each entry into bear form lasts; re-entering resets curBearTime to this.
	/// </summary>
	private float bearTime = 3f;
	private float curBearTime;

	public GameObject bearAttackAbilityPrefab;
	private GameObject defaultAbilityObj;
	private GameObject curBearAttackAbilityObj;

	public override string abilityName{
		get{
			return "Bear Form";
		}
	}

	public override string shortDescription{
		get{
			return "Transform into a bear";
		}
	}

	public override string description{
		get{
			return "Morph into a bear.";
		}
	}

	public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string hexText = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + hexText + ">Bear Damage: +" + BearDamage(_abilityLevel) + "\nBear Hp: +" + BearHp(_abilityLevel) + "</color>";
	}

	void OnDisable(){
		StopAllCoroutines();
	}

	public override void Update(){
		base.Update();
		BearUpdate();
	}

	public override void Initiate(PlayerHero _playerHero, int _abilityLevel){
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
		// Kept so ExitBearForm can reactivate and reinstall the original main attack.
		defaultAbilityObj = playerHero.mainAttack.gameObject;

		GetComponent<AttackBase>().teamId = playerHero.TeamId;
		GetComponent<Collider2D>().enabled = false;
	}

	/// <summary>
	/// Bear bonuses: level 2 gives +2 damage here and +6 health from BearHp.
	/// </summary>
	private int BearDamage(int level){
		return level * 1;
	}

	private int BearHp(int level){
		return level * 3;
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
		playerHero.lockMovement = true;
		GetComponent<Collider2D>().enabled = true;

		Direction curDir = playerHero.FacingDirection;
		Vector2 curDirPoint = DirectionHelper.DirectionToPoint(curDir);
		float? nearestDistance = null;
		Vector3 hitPos = Vector3.zero;
		bool didRayCastHit = false;

		chargeStartPos = playerHero.transform.position;
		chargeEndPos = Vector3.zero;
		chargeDistance = 0f;
		chargeStartTime = Time.time;
		AudioSourceManager.instance.PlayAudio(fxBearCharge, AudioSourceManager.MixerType.FX);

		// Moves this ability's collider ahead of the hero, scaling the direction point by 6 on x
		// and 10 on y.
		Vector3 attackPos = new Vector3(6f * curDirPoint.x, 10f * curDirPoint.y, 0f);
		transform.localPosition = attackPos;

		// Also the dash length when nothing is hit: 48 sideways, 60 vertically.
		int rayLength = 48;
		if(curDir == Direction.North || curDir == Direction.South){
			rayLength = 60;
		}
		
		Vector2 raySpawn = playerHero.transform.position;
		RaycastHit2D hit = Physics2D.Raycast(raySpawn, curDirPoint, rayLength, chargeLayerMask);
		// Breakable colliders are ignored, so the dash runs past them.
		if(hit.collider != null && hit.collider.tag != "Breakable"){
			if(!nearestDistance.HasValue || (nearestDistance.HasValue && hit.distance < nearestDistance.Value)){
				nearestDistance = hit.distance;
				// The cross-axis coordinate comes from the hero, so the dash stays on a straight
				// line.
				if(curDir == Direction.North || curDir == Direction.South){
					hitPos = new Vector3(playerHero.transform.position.x, hit.point.y, 0f);
				}else{
					hitPos = new Vector3(hit.point.x, playerHero.transform.position.y, 0f);
				}
				didRayCastHit = true;
			}
		}

		if(didRayCastHit){
			if(curDir == Direction.North){
				chargeEndPos = hitPos;
			}else if(curDir == Direction.South){
				chargeEndPos = hitPos;
			}else{
				chargeEndPos = hitPos;
			}
		}else{
			chargeEndPos = playerHero.transform.position + (Vector3)curDirPoint * rayLength;
		}
		chargeDistance = Vector3.Distance(playerHero.transform.position, chargeEndPos);

		EnterBearForm();

		// A zero distance skips movement, which also keeps fracCharge from dividing by zero.
		isCharging = chargeDistance > 0f;
		float timer = 0.1f;
		// Runs for about 0.1 s of frame time, moving once per physics step; Vector3.Lerp clamps
		// fractions above 1, so the hero settles on chargeEndPos.
		while(timer > 0f){
			timer -= Time.deltaTime;
			if(isCharging && Vector3.Distance(playerHero.transform.position, chargeEndPos) > 0.1f){
				float distCovered = (Time.time - chargeStartTime) * chargeSpeed;
				float fracCharge = distCovered / chargeDistance;
				playerHero.playerRigidbody.MovePosition(Vector3.Lerp(chargeStartPos, chargeEndPos, fracCharge));
			}
			yield return new WaitForFixedUpdate();
		}
		playerHero.GetComponent<CircleCollider2D>().radius = 9f;
		isCharging = false;
		playerHero.abilityInProgress = false;
		playerHero.lockMovement = false;
		GetComponent<Collider2D>().enabled = false;
	}

	private void EnterBearForm(){
		// Recasting while already a bear refreshes the timer and attack object but adds the stat
		// bonuses only once.
		bool wasBear = isBear;
		isBear = true;
		playerHero.playerAnimator.SetAlternativeAnimations(HeroType.Freya, 4);
		playerHero.FacingDirection = playerHero.FacingDirection;
		playerHero.playerAnimator.SetPlayerAttackAnimDuration(playerHero.BaseAttackTime - 0.1f);
		curBearTime = bearTime;

		if(!wasBear){
			playerHero.Damage += BearDamage(abilityLevel);
			playerHero.MaxHealth += BearHp(abilityLevel);
			playerHero.Health += BearHp(abilityLevel);
		}
		
		defaultAbilityObj.SetActive(false);
		if(curBearAttackAbilityObj != null){
			Destroy(curBearAttackAbilityObj);
		}
		curBearAttackAbilityObj = Instantiate(bearAttackAbilityPrefab);
		curBearAttackAbilityObj.transform.SetParent(playerHero.transform);
		SetUpMainAttack(curBearAttackAbilityObj.GetComponent<Ability>());

		PlayerCardController.instance.playerCards[playerHero.playerId].UpdateStatsInGame();
	}

	private void ExitBearForm(){
		// Exit can be reached from the timer, the death check and AbilityOnDeath; this guard makes
		// later calls do nothing.
		if(!isBear){
			return;
		}
		playerHero.playerAnimator.SetPlayerAnimations(HeroType.Freya, playerHero.team);
		playerHero.abilityInProgress = false;
		playerHero.FacingDirection = playerHero.FacingDirection;
		playerHero.playerAnimator.SetPlayerAttackAnimDuration(playerHero.BaseAttackTime - 0.1f);

		playerHero.Damage -= BearDamage(abilityLevel);
		playerHero.MaxHealth -= BearHp(abilityLevel);
		// Health drops by the bonus and is clamped to 1..MaxHealth, so leaving the form never
		// kills: with a +6 bonus and 4 health, 4 - 6 = -2 becomes 1.
		playerHero.Health = Mathf.Clamp(playerHero.Health -= BearHp(abilityLevel), 1, playerHero.MaxHealth);

		if(curBearAttackAbilityObj != null){
			Destroy(curBearAttackAbilityObj);
		}
		defaultAbilityObj.SetActive(true);
		SetUpMainAttack(defaultAbilityObj.GetComponent<Ability>());
		playerHero.GetComponent<CircleCollider2D>().radius = 6f;

		PlayerCardController.instance.playerCards[playerHero.playerId].UpdateStatsInGame();
		isBear = false;
	}

	private void BearUpdate(){
		// Only counts while positive, so the exit fires once, on the frame the time crosses zero.
		if(curBearTime > 0){
			curBearTime -= Time.deltaTime;
			if(curBearTime <= 0){
				ExitBearForm();
			}
		}
		if(!playerHero.alive && isBear){
			ExitBearForm();
		}
	}

	/// <summary>
	/// Initiates the attack at the level of ability slot 0, sets its cooldown from BaseAttackTime
	/// and makes it the hero's mainAttack before AttackSpeed is reassigned to itself.
	/// </summary>
	private void SetUpMainAttack(Ability ability){
		ability.Initiate(playerHero, playerHero.abilityLevels[0]);
		ability.SetBaseCoolDown(playerHero.BaseAttackTime);
		playerHero.mainAttack = ability;
		playerHero.AttackSpeed = playerHero.AttackSpeed;
	}

	public override void AbilityOnDeath(){
		base.AbilityOnDeath();
		ExitBearForm();
	}

}
