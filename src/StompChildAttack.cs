using UnityEngine;

public class StompChildAttack : ParentChildAttack {
	/// <summary>
	/// Each spike lives 0.5 s and is then removed through its parent, which keeps the parent's
	/// childCount correct.
	/// </summary>
	private float lifeTimer = 0.5f;
	private float curLifeTimer = 0.5f;
	
	// Use this for initialization
	private void Awake () {
		curLifeTimer = lifeTimer;
	}
	
	// Update is called once per frame
	private void Update () {
		LifeTimer();
	}

	private void LifeTimer () {
		if(curLifeTimer > 0){
			curLifeTimer -= Time.deltaTime;
			if(curLifeTimer <= 0){
				parentAttack.DestroyChild(gameObject);
			}
		}
	}
}
