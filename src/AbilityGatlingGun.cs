/*
 * Places one sentry turret beside the hero. Casting spends the cooldown and calls GatlingGun.
 * GatlingGun kills any living turret from an earlier cast, picks an offset from a short raycast,
 * spawns the prefab, and copies the hero's combat stats into its GatlingGunAI before calling
 * Initiate. curGatlingGunObj holds the current turret, so both recasting and AbilityOnDeath can
 * remove it.
 */
using UnityEngine;

public class AbilityGatlingGun : Ability
{
	private PlayerHero playerHero;
	public GameObject gatlingGunPrefab;
	/// <summary>
	/// This is the turret from the latest cast; it enforces the limit of one turret in play.
	/// </summary>
	private GameObject curGatlingGunObj;
	public LayerMask castLayerMask;

	public override string abilityName {
		get { return "Sentry Gun"; }
	}

	public override string shortDescription {
		get { return "Turret that tracks foes"; }
	}

	public override string description {
		get { return "Sentry gun that tracks targets. Max 1 in play."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string hex = ColourHelper.ColorToHex (textColour);
		string damageText = "<color=#" + hex + ">Turret Damage: " + TurretDamage (_playerHero.Damage, _abilityLevel) + "\nTurret Hp: " + TurretHealth (_abilityLevel) + "</color>";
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

		GatlingGun ();

		return true;
	}

	private int TurretDamage (int playerDamage, int level)
	{
		// Integer division applies, so a hero with 10 damage at level 3 gives 10/4 + 3 = 5.
		return playerDamage / 4 + level;
	}

	private int TurretHealth (int level)
	{
		// Level 2 gives 12 + 24 = 36 hit points.
		return 12 + level * 12;
	}

	public void GatlingGun ()
	{
		Vector3 spawnPos = Vector3.zero;
		if (curGatlingGunObj != null) {
			if (curGatlingGunObj.GetComponent<GameCharacter>().alive) {
				// The old turret is killed through OnDead rather than destroyed directly, so it
				// goes through its normal death handling.
				curGatlingGunObj.GetComponent<GameCharacter>().OnDead (null);
			}
		}
		Vector2 rayDir = DirectionHelper.DirectionToPoint (playerHero.FacingDirection);
		RaycastHit2D hit = Physics2D.Raycast (playerHero.characterCenterTransform.position, rayDir, 16.0f, castLayerMask);
		// A non-Chest obstacle within 16 units spawns the turret on the hero's own position;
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
		curGatlingGunObj = Instantiate (gatlingGunPrefab, playerHero.transform.position + spawnPos, Quaternion.identity);

		// asgin variables
		GatlingGunAI curGatAttack = curGatlingGunObj.GetComponent<GatlingGunAI> ();
		curGatAttack.Damage = TurretDamage (playerHero.Damage, abilityLevel);
		curGatAttack.Piercing = playerHero.Piercing;
		curGatAttack.CriticalChance = playerHero.CriticalChance;
		curGatAttack.IncMonsterDamage = playerHero.IncMonsterDamage;
		curGatAttack.TeamId = playerHero.TeamId;

		// For a Gasket hero, the Ricochet passive's chance (15 per level) is passed as the bounce
		// value; other heroes pass 0.
		int secondaryBounces = 0;
		if (playerHero.heroType == HeroType.Gasket)
			secondaryBounces = playerHero.passiveAbility.GetComponent<AbilityRicochet> ().GetChance ();

		curGatAttack.Initiate (playerHero, abilityLevel, secondaryBounces);
	}

	public override void AbilityOnDeath()
	{
		if (curGatlingGunObj != null) {
			if (curGatlingGunObj.GetComponent<GameCharacter>().alive) {
				curGatlingGunObj.GetComponent<GameCharacter>().OnDead (null);
			}
		}
	}
}
