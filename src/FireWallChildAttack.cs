/*
 * Counts down one flame's lifetime, then leaves a corpse object at its place and asks the parent
 * attack to destroy the flame.
 */
using UnityEngine;

public class FireWallChildAttack : ParentChildAttack
{



    private float lifeTimer = 3f;
    private float curLifeTimer = 3f;

    public GameObject corpsePrefab;

    void Awake()
    {
        curLifeTimer = lifeTimer;
    }

    void Update()
    {
        LifeTimer();
    }

    public void SetLifeTimer(float lifeTimer)
    {
        // Sets both the stored and the running timer, so the countdown restarts from the new
        // value.
        this.lifeTimer = curLifeTimer = lifeTimer;
    }

    void LifeTimer()
    {
        if (curLifeTimer > 0)
        {
            curLifeTimer -= Time.deltaTime;
            if (curLifeTimer <= 0)
            {
                Instantiate(corpsePrefab, transform.position, Quaternion.identity);
                parentAttack.DestroyChild(this.gameObject);
            }
        }
    }
}
