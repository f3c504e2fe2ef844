/*
 * Base for passive abilities: each states when it applies through PassiveType and gets hooks for
 * attacks, hits and incoming damage. By default casting returns false, and name, description and
 * Initiate are empty.
 */
using UnityEngine;

public abstract class AbilityPassive : Ability {

	public enum PassiveType { Initiate = 0, Attack = 1, OnHitOut = 2, OnHitIn = 3, OnDamageIn = 4, OnDamageOut = 5, Update = 6 };
	public abstract PassiveType passiveType { get; }
	public abstract void ApplyPassiveAttack (AttackBase attack);
	public abstract bool ApplyOnHitPassive (AttackBase attack);
	public abstract void OnDamageInPassive ();
	
	override public string abilityName { get { return string.Empty; } }

	override public string description { get { return string.Empty; } }

	override public void Initiate (PlayerHero _playerHero, int _abilityLevel) {
	
	}

	override public bool CastAbility () {
		return false;
	}
}
