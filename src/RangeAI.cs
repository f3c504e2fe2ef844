using UnityEngine;

public class RangeAI : AIBase {

    public GameObject attackPrefab;
    public Transform projectileTransform;

    public override void Awake() {
        base.Awake();
        // Marks this AI as ranged once the base setup has run.
        rangeAttack = true;
    }

    public override void OnAttack() {
        base.OnAttack();

        // With no aggro target there is nothing to aim at, so no projectile is spawned.
        if(curAggroTarget == null) return;
        GameCharacter c = curAggroTarget.targetObj.GetComponent<GameCharacter>();
        // Aims at the character's center when the target has a GameCharacter, otherwise at the
        // object's own position.
        Vector3 targetPos = c != null? c.characterCenterTransform.position : curAggroTarget.targetObj.transform.position;
        GameObject blade = Instantiate(attackPrefab, projectileTransform.position, Quaternion.identity);
        Vector3 vectorToTarget = targetPos - blade.transform.position;
        float angle = Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg;
        // Atan2 measures from the +X axis, so subtracting 90 degrees turns the projectile's local
        // up axis toward the target.
        angle -= 90.0f;
        blade.transform.rotation = Quaternion.AngleAxis( angle, Vector3.forward );
        // Random spread in degrees: with Accuracy 2 the offset falls between -6 and 9.
        float vary = Random.Range(-Accuracy*3f, (Accuracy+1)*3f);
        blade.transform.eulerAngles += new Vector3(0, 0, vary);

        blade.GetComponent<AttackBase>().attackType = aiAttackType;
        blade.GetComponent<AttackBase>().Initialise(this, GetComponent<Collider2D>(), Damage, TeamId, aiAttackEffects, true);
        Vector2 direction = DirectionHelper.DirectionToPoint(FacingDirection);
        blade.transform.localPosition = projectileTransform.position;
    }
}
