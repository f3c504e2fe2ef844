/*
 * Enemy that carries a bomb child from Start and, when a random fuse runs out, arms the bomb and
 * dies. If killed first, it releases the bomb and knocks it in a random direction. bombDropped
 * lets only one of those two paths initialise the bomb. The attack state only plays the animation
 * and returns to Pursue when the target is beyond attackRange.
 */
using UnityEngine;

public class BoomerAI : AIBase {

	public GameObject bombPrefab;
	private GameObject curBombObj;
	private Vector2 explosionTimeRange = new Vector2(3, 5);
	private float explosionTime;
	private bool bombDropped = false;
	private bool hasTaunted = false;

	public AudioClip[] fxBombTaunt;

	public override void Awake()
	{
		base.Awake();
		attackRange = 20;
		// Float Random.Range, so the fuse lasts 3 to 5 seconds.
		explosionTime = Random.Range(explosionTimeRange.x, explosionTimeRange.y);
	}

	public override void Start()
	{
		base.Start();
		curBombObj = Instantiate(bombPrefab, characterCenterTransform.position, Quaternion.identity);
		curBombObj.transform.SetParent(transform);
		curBombObj.GetComponent<BoomerBombAnimate>().Initiate(explosionTime, this, animator);
	}

	public override void Update()
	{
		base.Update();
		if(alive){
			ExplodeTimeUpdate();
		}
	}

	void ExplodeTimeUpdate()
	{
		if(explosionTime > 0){
			explosionTime -= Time.deltaTime;

			// hasTaunted limits the taunt to once, when half a second of fuse remains.
			if(explosionTime <= 0.5f && !hasTaunted){
				hasTaunted = true;
				AudioSourceManager.instance.PlayAudio(fxBombTaunt[Random.Range(0, fxBombTaunt.Length)], AudioSourceManager.MixerType.FX);
			}
			if(explosionTime <= 0){
				Explode();
			}
		}
	}

	void Explode()
	{
		if(!bombDropped){
			bombDropped = true;
			if(curBombObj != null){
				// explosionTime is zero or below here, while DropBomb passes the fuse time still
				// left.
				curBombObj.GetComponent<BoomerBombAttack>().Initialise(this, GetComponent<Collider2D>(), Damage, -1, explosionTime, aiAttackEffects);
			}
			// bombDropped is already set, so if dying reaches EnterDead, DropBomb does nothing
			// there.
			OnDead(null);
		}
	}

	void DropBomb()
	{
		if(!bombDropped){
			bombDropped = true;
			if(curBombObj != null){
				curBombObj.GetComponent<BoomerBombAttack>().Initialise(this, GetComponent<Collider2D>(), Damage, -1, explosionTime, aiAttackEffects);

				// Components are each -1..1 and not normalized, so the force magnitude ranges up
				// to about 283.
				Vector2 rndDir = new Vector2(Random.Range(-1f, 1f), Random.Range(-1f, 1f));
				curBombObj.GetComponent<Rigidbody2D>().AddForce(rndDir * 200f);
			}
		}
	}

	public override void EnterDead()
	{
		base.EnterDead();
		DropBomb();
	}

	public override void EnterAttack()
	{
		animator.SetAnimation(GameCharacterAnimator.AnimationAction.Attack1, GameCharacterAnimator.AnimationType.Whole);
		curAttackTickRate = Random.Range(attackTickRate.x, attackTickRate.y);
	}

	public override void UpdateAttack()
	{
		curAttackTickRate -= Time.deltaTime;
		if(curAggroTarget == null || curAggroTarget.targetObj == null){
			AIState = State.Idle;
			return;
		}
		// Range is rechecked only when the tick expires, not every frame.
		if(curAttackTickRate <= 0){
			curAttackTickRate = Random.Range(attackTickRate.x, attackTickRate.y);
			float dist = Vector3.Distance(characterCenterTransform.position, curAggroTarget.targetObj.transform.position);
			if(dist > attackRange){
				AIState = State.Pursue;
			}
		}

	}
}
