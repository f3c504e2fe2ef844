/*
 * Moves a projectile attack along its local up axis and handles what happens when it hits. Blocks
 * either bounce it, through a chance summed from its ricochet effects, or dispose it, optionally
 * leaving it stuck to what it hit. Reflection turns it around and gives it the reflecting side's
 * team, attacker and collider. DisposeAttack turns off the collider and attack before choosing how
 * the object is removed.
 */
using System;
using UnityEngine;

public class ProjectileAttack : AttackBase
{
    bool projectileTravel = true;
    /// <summary>
    /// px per second
    /// </summary>
    public float projectileSpeed = 180f;
    public float projectileLifeTime = 0.2f;
    Transform prevRicochetTrans;
    public AudioClip[] ricochetFX;
    public bool projectileStick;
    public Sprite stickSprite;

    public override AttackBase.AttackBaseType attackBaseType
    {
        get { return AttackBase.AttackBaseType.Projectile; }
    }

    void Awake()
    {
        // Awake sets the lifetime from projectileLifeTime, so it is in place before the attack is
        // initialised.
        attackLifeTime = projectileLifeTime;
    }

    public override void Update()
    {
        base.Update();

        if (projectileTravel)
            transform.Translate(Vector3.up * projectileSpeed * Time.deltaTime);
    }

    public override void OnTriggerEnter2D(Collider2D col)
    {
        base.OnTriggerEnter2D(col);
    }

    public override void DisposeAttack(Transform hit = null)
    {
        GetComponent<Collider2D>().enabled = false;
        attackEnabled = false;

        // A sticking projectile stops, swaps its sprite, rides along under the hit transform and
        // is destroyed 0.2 seconds later.
        if (projectileStick && hit != null)
        {
            projectileTravel = false;
            GetComponent<SpriteRenderer>().sprite = stickSprite;
            transform.parent = hit;
            Destroy(gameObject, 0.2f);
        }
        else if (animationTimer <= 0)
            Destroy(gameObject);
    }

    public override void DealAttack(GameCharacter character)
    {
        base.DealAttack(character);
    }

    public override void HitBlock(Transform hitTrans)
    {
        if (hitEffect != null)
        {
            Instantiate(hitEffect, transform.position, transform.rotation);
        }

        // With no ricochet effect the projectile is always disposed on a block.
        if (RicochetChance() > 0)
        {
            // After a successful bounce the projectile keeps flying and is not disposed.
            if (Ricochet(hitTrans))
                return;
        }

        DisposeAttack(hitTrans);
    }

    public override void HitBreakable(Breakable _breakable)
    {
        base.HitBreakable(_breakable);
    }

    public virtual void HitProjectile(ProjectileAttack proj)
    {
        if (hitEffect != null)
        {
            Instantiate(hitEffect, transform.position, transform.rotation);
        }

        // Both projectiles are removed when they meet.
        proj.DisposeAttack();
        DisposeAttack();
    }

    public override void ReflectAttack(AttackBase attack)
    {
        if (attack.teamId == teamId)
            return;

        // The other attack is told first, then this projectile takes over its team and attacker.
        attack.OnReflectedAttack();

        ReflectAttack(attack.teamId, attack.attackerCollider, attack.gameCharAttacker);
    }

    public override void ReflectAttack(int newTeamId, Collider2D newAttackerCollider, GameCharacter newAttacker)
    {
        if (newTeamId == teamId)
            return;

        base.ReflectAttack(newTeamId, newAttackerCollider, newAttacker);

        transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - 180);
        teamId = newTeamId;

        // Restores collision with the previous attacker and ignores the new one, so the projectile
        // can now hit its original shooter but not the one who reflected it.
        Physics2D.IgnoreCollision(attackerCollider, GetComponent<Collider2D>(), false);
        attackerCollider = newAttackerCollider;
        Physics2D.IgnoreCollision(attackerCollider, GetComponent<Collider2D>());

        gameCharAttacker = newAttacker;
    }

    bool Ricochet(Transform hitTrans, bool checkChance = true)
    {
        if (prevRicochetTrans != null)
        {
            // Refuses a bounce off the same transform or any within 26 units of the last one,
            // which keeps it from bouncing repeatedly in one spot.
            if (hitTrans == prevRicochetTrans || Vector3.Distance(prevRicochetTrans.position, hitTrans.position) < 26)
                return false;
        }

        if (checkChance)
        {
            // Random.Range with ints returns 0 to 99, so a chance of 30 succeeds on rolls 0..30,
            // 31 times in 100, and a chance of 99 or more always succeeds.
            if (UnityEngine.Random.Range(0, 100) > RicochetChance())
            {
                return false;
            }
        }

        prevRicochetTrans = hitTrans;
        float randomAngle = UnityEngine.Random.Range(-10f, 10f);
        // Turns the projectile back with up to 10 degrees of random spread either way.
        transform.eulerAngles = new Vector3(0, 0, transform.eulerAngles.z - 180 + randomAngle);

        AudioSourceManager.instance.PlayAudio(ricochetFX[UnityEngine.Random.Range(0, ricochetFX.Length)], AudioSourceManager.MixerType.FX);

        return true;
    }

    public int RicochetChance()
    {
        int ricochetChance = 0;
        for (int i = 0; i < attackEffects.Count; i++)
        {
            if (attackEffects[i].effectType == AttackEffectType.Richochet)
            {
                //percent
                ricochetChance += attackEffects[i].inflictRate;
            }
        }
        return ricochetChance;
    }
}
