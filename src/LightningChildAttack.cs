/*
 * Keeps one lightning segment's collider on for 0.2 seconds, then at 0.5 seconds asks the parent
 * attack to destroy the segment. Both timers start in Awake.
 */
using UnityEngine;

public class LightningChildAttack : ParentChildAttack
{

    float physicsTimer = 0.2f;
    float curPhysicsTimer = 0;

    float lifeTimer = 0.5f;
    float curLifeTimer = 0;

    void Awake()
    {
        curLifeTimer = lifeTimer;
        curPhysicsTimer = physicsTimer;
    }

    void Update()
    {
        PhysicsTimer();
        LifeTimer();
    }

    void PhysicsTimer()
    {
        if(curPhysicsTimer > 0)
        {
            curPhysicsTimer -= Time.deltaTime;
            if (curPhysicsTimer <= 0)
            {
                GetComponent<Collider2D>().enabled = false;
            }
        }
    }

    void LifeTimer()
    {
        if(curLifeTimer > 0)
        {
            curLifeTimer -= Time.deltaTime;
            if (curLifeTimer <= 0)
            {
                // Letting the parent destroy the segment keeps the parent's child count correct.
                parentAttack.DestroyChild(this.gameObject);
            }
        }
    }
}
