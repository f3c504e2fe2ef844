/*
 * Casts a warcry: the caster gets a WarcryEffect at once, and for 0.2 seconds after InitWarcry the
 * trigger collider gives the same effect to each living Player or Monster on the caster's team
 * that enters it. Each effect is a new prefab instance parented to its character.
 */
using UnityEngine;

public class WarcryParent : MonoBehaviour {
	private PlayerHero playerHero;
	private int healthBonus;
	private int damageReduction;
	private float colTimer;

	private Collider2D col;

	public GameObject warcryEffectPrefab;
	
	// Update is called once per frame
	private void Update () {
		// After the timer the collider is turned off, which ends the window for new recipients.
		if(col != null && col.enabled){
			if(colTimer > 0){
				colTimer -= Time.deltaTime;
			}else{
				col.enabled = false;
			}
		}
	}

	public void InitWarcry (PlayerHero playerHero, int healthBonus, int damageReduction) {
		col = GetComponent<Collider2D>();
		colTimer = 0.2f;
		col.enabled = true;

		this.playerHero = playerHero;
		this.healthBonus = healthBonus;
		this.damageReduction = damageReduction;

		AddWarcryEffect(playerHero);
	}

	public void RemoveOldWarcryEffects () {
	}

	public void AddWarcryEffect (GameCharacter gChar) {
		GameObject g = Instantiate(warcryEffectPrefab,gChar.transform.position,Quaternion.identity);
		g.transform.SetParent(gChar.transform);
		WarcryEffect effect = g.GetComponent<WarcryEffect>();
		effect.InitWarcryEffect(gChar,healthBonus,damageReduction);
	}

	private void OnTriggerEnter2D (Collider2D c) {
		if(c.tag == "Player" || c.tag == "Monster"){
			GameCharacter gChar = c.GetComponent<GameCharacter>();
			if(gChar != null && gChar.alive){
				if(gChar.TeamId == playerHero.TeamId){
					AddWarcryEffect(gChar);
				}
			}
		}
	}

}
