/*
 * Passive that gives the hero a block chance when it is set up; casting and the attack and hit
 * hooks do nothing.
 */
using UnityEngine;

public class AbilityBlock : AbilityPassive {

	override public PassiveType passiveType { get { return PassiveType.Initiate; } }

	override public string abilityName { get { return "Block"; } }

	override public string shortDescription { get { return "Block incoming attacks"; } }
	
	override public string description { get { return "Block incoming damage from the front."; } }
	
	override public string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour) {
		string colourHex = ColourHelper.ColorToHex(textColour);
		return description + "\n\n<color=#" + colourHex + ">Chance: +" + Chance(_abilityLevel)+ "%</color>";
	}

	override public void Initiate (PlayerHero _playerHero, int _abilityLevel) {
		// The chance grows by 9 per level, so level 3 sets Block to 27, the same figure
		// LongDescription shows as +27%.
		_playerHero.Block = Chance(_abilityLevel);
		abilityLevel = _abilityLevel;
	}

	private int Chance (int level) {
		return level * 9;
	}
	
	override public bool CastAbility () {
		return false;
	}

	override public void ApplyPassiveAttack (AttackBase attack) {
		
	}
	
	/// <summary>
	/// Returns true with no other effect.
	/// </summary>
	override public bool ApplyOnHitPassive (AttackBase attack) {
		return true;
	}

	override public void OnDamageInPassive () {

	}

}
