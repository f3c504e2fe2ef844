/*
 * A cast starts the cooldown and drops a totem at the hero's character center. It first kills any
 * totem from an earlier cast, so at most one tracked totem exists, and sets the new one up with
 * heal and health values scaled by ability level.
 */
using UnityEngine;

public class AbilityHealingTotem : Ability {

	private PlayerHero playerHero;

	public AudioClip fxSpawn;

	public GameObject totemPrefab;
	
	private GameObject curTotemObj;

	public override string abilityName{
		get{
			return "Totem";
		}
	}

	public override string shortDescription{
		get{
			return "Drop a healing totem";
		}
	}

	public override string description{
		get{
			return "Drop a totem that heals nearby allies in waves.";
		}
	}

	public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string hexText = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + hexText + ">Heal: " + TotemHeal(_abilityLevel) + "\nTotem Hp: " + TotemHp(_abilityLevel) + "</color>";
	}

	public override void Initiate(PlayerHero _playerHero, int _abilityLevel){
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnDisable(){
		StopAllCoroutines();
	}

	public override bool CastAbility (){
		if(!CanCast){
			return false;
		}
		curCoolDown = coolDown;
		DropTotem();
		return true;
	}

	/// <summary>
	/// Level 3 gives a heal of 6, and TotemHp gives 48 health.
	/// </summary>
	private int TotemHeal(int level){
		return level * 2;
	}
	
	private int TotemHp(int level){
		return level * 16;
	}

	private void DropTotem(){
		playerHero.abilityInProgress = true;
		AudioSourceManager.instance.PlayAudio(fxSpawn, AudioSourceManager.MixerType.FX);
		// The old totem is killed through OnDead with a null argument rather than destroyed
		// directly.
		if(curTotemObj != null){
			curTotemObj.GetComponent<GameCharacter>().OnDead(null);
		}
		curTotemObj = Instantiate(totemPrefab, playerHero.characterCenterTransform.position, Quaternion.identity);
		int heal = TotemHeal(abilityLevel);
		int hp = TotemHp(abilityLevel);
		curTotemObj.GetComponent<HealingTotemEntity>().InitiateTotem(playerHero, heal, hp);
		playerHero.abilityInProgress = false;
	}
	
}
