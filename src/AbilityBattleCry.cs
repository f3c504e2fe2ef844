/*
 * Casts a war cry that spends the cooldown, then runs a coroutine. The coroutine plays the arm
 * animation and sound, spawns the war cry prefab as a child of this object, and passes it the
 * health and damage-reduction bonuses for the current level. The hero is marked busy until the
 * fourth ability animation's time has elapsed. The same bonus formulas feed the tooltip text, so
 * the displayed and applied values always match.
 */
using UnityEngine;
using System.Collections;

public class AbilityBattleCry : Ability
{
	private PlayerHero playerHero;
	public AudioClip fxBattleCry;
	public GameObject battleCryPrefab;

	public override string abilityName {
		get { return "War Cry"; }
	}

	public override string shortDescription {
		get { return "Inspire nearby allies"; }
	}

	public override string description {
		get { return "Grant health and damage reduction."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string hex = ColourHelper.ColorToHex (textColour);
		string damageText = "<color=#" + hex + ">Health: +" + HealthBonus(_abilityLevel) + "\nDamage Reduction: " + DamageReduction(_abilityLevel) + "% </color>";
		string fullText = description + "\n\n" + damageText;
		return fullText;
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		// Initiate must run before casting, because BattleCryRoutine dereferences playerHero.
		abilityLevel = _abilityLevel;
	}

	private void OnEnable ()
	{

	}

	private void OnDisable ()
	{
		
	}

	public override bool CastAbility ()
	{
		if (!CanCast)
			return false;

		curCoolDown = coolDown;
		BattleCry ();
		return true;
	}

	/// <summary>
	/// Health grows by 12 per level; level 2 gives 24.
	/// </summary>
	private int HealthBonus (int _abilityLevel)
	{
		return _abilityLevel * 12;
	}

	/// <summary>
	/// Shown as a percentage, 7 per level; level 2 gives 14%.
	/// </summary>
	private int DamageReduction (int _abilityLevel)
	{
		return _abilityLevel * 7;
	}

	public void BattleCry ()
	{
		StartCoroutine (BattleCryRoutine ());
	}

	private IEnumerator BattleCryRoutine ()
	{
		playerHero.abilityInProgress = true;
		playerHero.playerAnimator.animations.SetAnimation (GameCharacterAnimator.AnimationAction.Ability4, GameCharacterAnimator.AnimationType.Arm, null);
		AudioSourceManager.instance.PlayAudio (fxBattleCry, AudioSourceManager.MixerType.FX);
		// Parenting the prefab to this transform makes the effect follow the caster.
		GameObject newBattleCry = Instantiate (battleCryPrefab, transform.position, Quaternion.identity);
		newBattleCry.transform.SetParent (transform);
		newBattleCry.GetComponent<WarcryParent> ().InitWarcry (playerHero, HealthBonus(abilityLevel), DamageReduction(abilityLevel));
		// The wait uses the animation's length, so abilityInProgress is cleared only when the
		// animation finishes.
		yield return new WaitForSeconds (playerHero.playerAnimator.animations.abillity4Animation.GetCurrentAnimationTime ());
		playerHero.abilityInProgress = false;
	}
}
