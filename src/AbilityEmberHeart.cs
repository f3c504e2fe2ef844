/*
 * Passive attack ability that never casts and appends a fire effect to each attack passed to
 * ApplyPassiveAttack. The effect's level comes from the level stored by Initiate, and
 * LongDescription shows that same fire level in the given text colour.
 */
using UnityEngine;

public class AbilityEmberHeart : AbilityPassive
{

	public override PassiveType passiveType {
		get{ return PassiveType.Attack; }
	}


	public override string abilityName {
		get{ return "Ember Heart"; }
	}

	public override string shortDescription {
		get{ return "Ignite your foes"; }
	}

	public override string description {
		get{ return "All attacks and abilities burn for extra damage over time."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string colourHex = ColourHelper.ColorToHex (textColour);
		return description + "\n\n<color=#" + colourHex + ">Fire Level: " + FireEffect (_abilityLevel) + "</color>";
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		this.abilityLevel = _abilityLevel;
	}

	/// <summary>
	/// The fire level equals the ability level, so level 3 gives a fire effect of level 3.
	/// </summary>
	private int FireEffect (int level)
	{
		return level;
	}

	/// <summary>
	/// A passive is never actively cast, so casting always reports failure.
	/// </summary>
	public override bool CastAbility ()
	{
		return false;
	}

	public override void ApplyPassiveAttack(AttackBase attack)
	{
		attack.attackEffects.Add (new AttackEffect { effectType = AttackEffectType.Fire, level = FireEffect (abilityLevel)});
	}

	/// <summary>
	/// Reports true for every attack without changing it.
	/// </summary>
	public override bool ApplyOnHitPassive(AttackBase attack)
	{
		return true;
	}

	public override void OnDamageInPassive()
	{
	}
}
