/*
 * Spawns a line of stomp spikes that creeps forward from the caster. InitiateStomp sets damage,
 * team and facing through Initialise plus how many spikes to add and how many go straight;
 * SetUpAttack places the first spike and starts the timer. Every spreadRate seconds Spread adds
 * one spike next to the previous one until spreadCount is used up or a wall is hit, and
 * DestroyChild removes the parent once the chain is done and no spikes remain.
 */
using UnityEngine;

public class StompParentAttack : ParentAttack {
	private bool attackComplete;

	private int childCount;
	private int spreadCount;
	private int straightCount = 6;
	private float spreadRate = 0.08f;
	private float curSpreadtimer;

	private Vector3 prevPosition;
	public LayerMask rayLayerMask;
	
	// Update is called once per frame
	private void Update () {
		SpreadTimer();
	}

	public void InitiateStomp (GameCharacter _gameCharacter, int _spreadCount, int _straightCount, int _damage, AttackEffect[] attackEffects) {
		Initialise(_gameCharacter, null, _damage, _gameCharacter.TeamId, attackEffects);
		spreadCount = _spreadCount;
		straightCount = _straightCount;
	}

	public override void SetUpAttack () {
		curSpreadtimer = spreadRate;
		NewStompSpike(transform.position);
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
			spreadCount -= 1;
			// The last spike sets attackComplete in the same step in which it is placed.
			if(spreadCount == 0){
				attackComplete = true;
			}

			if(CameraShake.instance != null){
				CameraShake.instance.ShakeCamera(0.2f);
			}

			// A value of 5 always picks the straight direction. Random.Range(0,10) gives 0 to 9: 0
			// or 1 bends one way, 2 to 7 stays straight, and 8 or 9 bends the other, so the split
			// is 20, 60 and 20 percent.
			int spreadChance = 5;
			if(straightCount <= 0){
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
				// Each step moves 12 units on each nonzero axis, so a diagonal step is (12,12) in
				// size.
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
			// A Chest in the way does not stop the chain; any other hit on rayLayerMask ends it
			// without placing a spike.
			if(wallHit.collider == null || wallHit.collider.tag == "Chest"){
				NewStompSpike(prevPosition + offsetPos);
			}else{
				attackComplete = true;
			}
		}
	}

	private void NewStompSpike (Vector3 position) {
		GameObject g = Instantiate(childAttackPrefab, position, Quaternion.identity);
		g.GetComponent<ParentChildAttack>().Initiate(this);
		// prevPosition is the anchor for the next step's ray and offset.
		prevPosition = g.transform.position;
		childCount += 1;
	}

	public override void DestroyChild (GameObject childObj) {
		Destroy(childObj);

		childCount -= 1;
		// The parent is destroyed only after the chain has ended and set attackComplete and every
		// spike has been removed.
		if(attackComplete && childCount == 0){
			Destroy(gameObject);
		}
	}
}
