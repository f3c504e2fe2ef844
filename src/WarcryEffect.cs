/*
 * Temporary buff that raises a character's damage reduction, maximum health and health for six
 * seconds, ending early if the character dies. The character holds its active effect in
 * curWarcryEffect, and starting a new one ends the old one first, so bonuses do not stack; for
 * players, the health bar and stats card are refreshed on both add and remove.
 */
using UnityEngine;

public class WarcryEffect : MonoBehaviour {
	private GameCharacter gChar;
	private int healthBonus;
	private int damageReduction;
	private float duration = 6;	

	// Update is called once per frame
	private void Update () {
		if(duration <= 0 || !gChar.alive){
			EndEffect();
		}else{
			duration -= Time.deltaTime;
		}
	}

	public void InitWarcryEffect (GameCharacter gChar, int healthBonus, int damageReduction) {
		this.gChar = gChar;
		this.healthBonus = healthBonus;
		this.damageReduction = damageReduction;

		duration = 6;

		AddBonus();
	}

	private void AddBonus () {
		if(gChar == null){
			return;
		}
		if(gChar.curWarcryEffect != null){
			gChar.curWarcryEffect.GetComponent<WarcryEffect>().EndEffect();
		}
		
		gChar.DamageReduction += damageReduction;
		gChar.MaxHealth += healthBonus;
		gChar.Health += healthBonus;

		gChar.curWarcryEffect = this.gameObject;

		if(gChar.CharacterType == GameCharacter.GameCharacterType.Player){
			gChar.gameObject.GetComponent<PlayerHero>().playerTag.UpdateHealthBar();

			PlayerHero pHero = gChar.GetComponent<PlayerHero>();
			PlayerCardController.instance.playerCards[pHero.playerId].UpdateStatsInGame();
		}

	}

	private void RemoveBonus () {
		if(gChar == null){
			return;
		}
		gChar.DamageReduction -= damageReduction;
		gChar.MaxHealth -= healthBonus;
		gChar.Health -= healthBonus;
		
		// Taking back the health bonus cannot kill a living character: Health 5 with a bonus of 20
		// would go to -15 and is set to 1 instead.
		if(gChar.alive && gChar.Health < 1){
			gChar.Health = 1;
		}

		if(gChar.CharacterType == GameCharacter.GameCharacterType.Player){
			gChar.gameObject.GetComponent<PlayerHero>().playerTag.UpdateHealthBar();

			PlayerHero pHero = gChar.GetComponent<PlayerHero>();
			PlayerCardController.instance.playerCards[pHero.playerId].UpdateStatsInGame();
		}
		gChar.curWarcryEffect = null;
	}

	public void EndEffect () {
		RemoveBonus();
		Destroy(gameObject);
	}
}
