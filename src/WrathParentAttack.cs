/*
 * Spawns a chain of wrath pieces that advance from the caster, like the stomp attack but with its
 * own timing and ending. InitiateWrath sets damage, team and facing plus the piece counts,
 * SetUpAttack places the first piece, and every spreadRate seconds Spread adds one next to the
 * previous piece, with straightCount steps forced straight before random bends. The chain ends on
 * the tick after spreadCount runs out or when a wall blocks the ray, and the parent is removed
 * once the chain has ended and all pieces are gone.
 */
using UnityEngine;

public class WrathParentAttack : ParentAttack {
	private bool attackComplete;

	private int childCount;
	private int spreadCount;
	private int straightCount = 6;
	/// <summary>
	/// 2.5 / 20 gives 0.125 seconds between pieces.
	/// </summary>
	private float spreadRate = 2.5f / 20;
	private float curSpreadtimer;

	private Vector3 prevPosition;
	public LayerMask rayLayerMask;
	
	// Update is called once per frame
	private void Update () {
		SpreadTimer();
	}

	public void InitiateWrath (GameCharacter _gameCharacter, int _spreadCount, int _straightCount, int _damage, AttackEffect[] attackEffects) {
		Initialise(_gameCharacter, null, _damage, _gameCharacter.TeamId, attackEffects);
		spreadCount = _spreadCount;
		straightCount = _straightCount;
	}

	public override void SetUpAttack () {
		curSpreadtimer = spreadRate;
		NewWrath(transform.position);
	}

	private void SpreadTimer () {
		if(curSpreadtimer > 0){
			curSpreadtimer -= Time.deltaTime;
			if(curSpreadtimer <= 0){
				curSpreadtimer = spreadRate;
				Spread();
			}
		}
	}

	private void Spread () {
		if(spreadCount > 0 && !attackComplete){
			// Unlike the stomp, reaching zero here does not end the chain; the next tick takes the
			// else branch.
			spreadCount -= 1;

			if(CameraShake.instance != null){
				CameraShake.instance.ShakeCamera(0.2f);
			}

			int spreadChance = 5;
			if(straightCount <= 0){
				// Random.Range(0,10) yields 0 to 9: 0 or 1 bends one way, 2 to 7 stays straight,
				// and 8 or 9 bends the other.
				spreadChance = Random.Range(0,10);
			}else{
				straightCount -= 1;
			}

			Vector2 spreadDirection = Vector2.zero;

			Vector3 offsetPos = Vector3.zero;
			if(facingDirection == Direction.North){
				if(spreadChance <= 1){
					spreadDirection = new Vector2(-1,1);
				}else if(spreadChance < 8){
					spreadDirection = new Vector2(0,1);
				}else{
					spreadDirection = new Vector2(1,1);
				}
				offsetPos = spreadDirection * 12;
			}else if( facingDirection == Direction.East){
				if(spreadChance <= 1){
					spreadDirection = new Vector2(1,1);
				}else if(spreadChance < 8){
					spreadDirection = new Vector2(1,0);
				}else{
					spreadDirection = new Vector2(1,-1);
				}
				offsetPos = spreadDirection * 12;
			}else if( facingDirection == Direction.South){
				if(spreadChance <= 1){
					spreadDirection = new Vector2(-1,-1);
				}else if(spreadChance < 8){
					spreadDirection = new Vector2(0,-1);
				}else{
					spreadDirection = new Vector2(1,-1);
				}
				offsetPos = spreadDirection * 12;
			}else{
				if(spreadChance <= 1){
					spreadDirection = new Vector2(-1,1);
				}else if(spreadChance < 8){
					spreadDirection = new Vector2(-1,0);
				}else{
					spreadDirection = new Vector2(-1,-1);
				}
				offsetPos = spreadDirection * 12;
			}
			RaycastHit2D wallHit = Physics2D.Raycast(prevPosition,spreadDirection,16,rayLayerMask);
			if(wallHit.collider == null || wallHit.collider.tag == "Chest"){
				NewWrath(prevPosition + offsetPos);
			}else{
				attackComplete = true;
			}
		}else{
			// If every piece has already timed out, DestroyChild will not run again to remove the
			// parent, so it removes itself here.
			attackComplete = true;
			if(childCount == 0){
				Destroy(gameObject);
			}
		}
	}

	private void NewWrath (Vector3 position) {
		GameObject g = Instantiate(childAttackPrefab, position, Quaternion.identity);
		g.GetComponent<ParentChildAttack>().Initiate(this);
		prevPosition = g.transform.position;
		childCount += 1;
	}

	public override void DestroyChild (GameObject childObj) {
		Destroy(childObj);
		childCount -= 1;
		// The parent is destroyed only after the chain has ended and set attackComplete and every
		// piece has been removed.
		if(attackComplete && childCount == 0){
			Destroy(gameObject);
		}
	}
}
