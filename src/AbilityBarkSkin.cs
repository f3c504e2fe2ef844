/*
 * Passive that, when initiated, sets the hero's DamageReduction from the ability level. It has no
 * active cast, since CastAbility always returns false, and its attack and damage hooks do nothing
 * beyond ApplyOnHitPassive returning true.
 */
using UnityEngine;

public class AbilityBarkSkin : AbilityPassive{

	public override PassiveType passiveType{
		get{
			return PassiveType.Initiate;
		}
	}

	public override string abilityName{
		get{
			return "Bark Skin";
		}
	}

	public override string shortDescription{
		get{
			return "Reduce damage taken";
		}
	}

	public override string description{
		get{
			return "Reduce incoming damage. Also affects Woodkin.";
		}
	}

	public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string hexText = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + hexText + ">Reduction: " + Reduction(_abilityLevel) + "%</color>";
	}

	public override void Initiate(PlayerHero _playerHero, int _abilityLevel){
		_playerHero.DamageReduction = Reduction(_abilityLevel);
		abilityLevel = _abilityLevel;
	}

	/// <summary>
	/// Seven per level, shown as a percent in LongDescription; level 3 gives 21.
	/// </summary>
	private int Reduction(int level){
		return level * 7;
	}

	public override bool CastAbility (){
		return false;
	}

	public override void ApplyPassiveAttack(AttackBase attack){

	}

	public override bool ApplyOnHitPassive(AttackBase attack){
		return true;
	}

	public override void OnDamageInPassive(){

	}

}
