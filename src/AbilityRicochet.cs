/*
 * Passive that gives the hero's projectile attacks a chance to ricochet. ApplyPassiveAttack adds a
 * ricochet effect whose rate is 15 per level, and only projectile attacks receive it. GetChance
 * exposes the same value so the sentry turret can use it. Initiate stores only the level, because
 * nothing here uses the hero.
 */
using UnityEngine;

public class AbilityRicochet : AbilityPassive
{

	public override string abilityName {
		get { return "Ricochet"; }
	}

	public override string shortDescription {
		get { return "Bullets bounce off stuff"; }
	}

	public override string description {
		get { return "Bullets have a chance to ricochet. Also affects Sentry Gun."; }	
	}

	public override PassiveType passiveType {
		get { return PassiveType.Attack; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string hex = ColourHelper.ColorToHex (textColour);
		string damageText = "<color=#" + hex + ">Chance: " + Chance (_abilityLevel) + "%</color>";
		string fullText = description + "\n\n" + damageText;
		return fullText;
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		abilityLevel = _abilityLevel;
	}

	private int Chance (int level)
	{
		// Level 2 gives a 30% chance.
		return 15 * level;
	}

	public int GetChance ()
	{
		return Chance (abilityLevel);
	}

	public override bool CastAbility ()
	{
		// Passives do not have active abilities
		return false;
	}

	public override void ApplyPassiveAttack(AttackBase attack)
	{
		if (attack.attackBaseType == AttackBase.AttackBaseType.Projectile) {
			// Other attack types pass through unchanged. The effect is appended to the
			// projectile's own effect list.
			attack.GetComponent<ProjectileAttack> ().attackEffects.Add (new AttackEffect { effectType = AttackEffectType.Richochet, inflictRate = Chance (abilityLevel) });
		}
	}

	public override bool ApplyOnHitPassive(AttackBase attack)
	{
		// Does Nothing
		return true;
	}

	public override void OnDamageInPassive()
	{
		// Does Nothing
	}
}
