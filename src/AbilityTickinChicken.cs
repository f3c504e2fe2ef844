/*
 * Drops a wind-up chicken mine near the hero. Casting spends the cooldown and calls TickinChicken.
 * TickinChicken chooses an offset from a 12-unit raycast in the facing direction, spawns the
 * prefab, and initialises it with damage, a 15 countdown value, and the hero's effects plus a
 * guaranteed stun. Damage and stun time come from the same formulas that fill the tooltip.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityTickinChicken : Ability
{
	private PlayerHero playerHero;
	public GameObject chickenPrefab;
	public LayerMask castLayerMask;

	public override string abilityName {
		get { return "Tickin Chicken"; }
	}

	public override string shortDescription {
		get { return "Wind up proximity mine"; }
	}

	public override string description {
		get { return "Wind up chicken that explodes on proximity."; }	
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string hex = ColourHelper.ColorToHex (textColour);
		string damageText = "<color=#" + hex + ">Damage: " + Damage (_playerHero.Damage, _abilityLevel) + "\nStun: " + StunTime (_abilityLevel) + "</color>";
		string fullText = description + "\n\n" + damageText;
		return fullText;
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	public override bool CastAbility ()
	{
		if (!CanCast)
			return false;

		curCoolDown = coolDown;
		TickinChicken ();

		return true;

	}

	private int Damage (int playerDamage, int level)
	{
		// A hero with 10 damage at level 3 deals 10 + 6 = 16.
		return playerDamage + level * 2;
	}

	private float StunTime (int level)
	{
		// Level 3 stuns for 3 × 0.2 + 0.4 = 1.0 second.
		return level * 0.2f + 0.4f;
	}

	public void TickinChicken ()
	{
		Vector3 spawnPos = Vector3.zero;
		Vector2 rayDir = DirectionHelper.DirectionToPoint (playerHero.FacingDirection);
		RaycastHit2D hit = Physics2D.Raycast (playerHero.characterCenterTransform.position, rayDir, 12.0f, castLayerMask);
		// A non-Chest obstacle within 12 units places the chicken on the hero's own position;
		// facing north does the same.
		if (hit.collider != null && hit.collider.tag != "Chest") {
			spawnPos = Vector3.zero;
		} else if (playerHero.FacingDirection == Direction.North) {
			spawnPos = Vector3.zero;
		} else if (playerHero.FacingDirection == Direction.East) {
			// East and west place it 12 units to the side and 6 units lower; south places it 6
			// units lower.
			spawnPos = new Vector3 (12.0f, -6.0f, 0.0f);
		} else if (playerHero.FacingDirection == Direction.South) {
			spawnPos = new Vector3 (0.0f, -6.0f, 0.0f);
		} else {
			spawnPos = new Vector3 (-12.0f, -6.0f, 0.0f);
		}

		// values
		int damage = Damage (playerHero.Damage, abilityLevel);
		float stunTime = StunTime (abilityLevel);
		int countDown = 15;

		GameObject newChicken = Instantiate (chickenPrefab, playerHero.transform.position + spawnPos, Quaternion.identity);

		List<AttackEffect> allEffects = new List<AttackEffect> ();
		allEffects.AddRange (playerHero.GetItemAbilityEffects ());
		allEffects.AddRange (playerHero.GetCharacterAttackEffects ());
		// An inflictRate of 100 adds the stun to every explosion, on top of the hero's item and
		// character effects.
		allEffects.Add (new AttackEffect { effectType = AttackEffectType.Stun, inflictRate = 100, duration = stunTime});
		// The hero's own collider is passed along with the team id.
		newChicken.GetComponent<ChickenBombAttack> ().Initialise (playerHero, playerHero.GetComponent<Collider2D> (), damage, playerHero.TeamId, countDown, allEffects.ToArray ());
	}
}
