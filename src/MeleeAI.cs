/*
 * Melee enemy that spawns an attack prefab under its center on each attack, offset toward its
 * facing, and swaps the box's width and height for north or south.
 */
using UnityEngine;

public class MeleeAI : AIBase {

	public GameObject attackPrefab;
	public Vector2 meleeAttackOffset = new Vector2(10, 14);

	public override void Awake()
	{
		base.Awake();
	}

	public override void OnAttack()
	{
		base.OnAttack();
		GameObject go = Instantiate (attackPrefab, characterCenterTransform.position, Quaternion.identity);
		go.transform.parent = characterCenterTransform;
		go.GetComponent<AttackBase>().attackType = aiAttackType;
		go.GetComponent<AttackBase>().Initialise(this, GetComponent<Collider2D>(), Damage, TeamId, aiAttackEffects, true);
		Vector2 fireDir = DirectionHelper.DirectionToPoint(FacingDirection);
		// If DirectionToPoint gives (0, 1) for north, the offset is (0, 14); (1, 0) gives (10, 0).
		Vector3 offset = new Vector3(meleeAttackOffset.x * fireDir.x, meleeAttackOffset.y * fireDir.y, 0);
		go.transform.localPosition = offset;
		if(FacingDirection == Direction.North || FacingDirection == Direction.South){ // Vertical
			BoxCollider2D boxCol = go.GetComponent<BoxCollider2D>();
			boxCol.size = new Vector2(boxCol.size.y, boxCol.size.x);
		}
	}
}
