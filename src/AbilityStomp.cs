/*
 * Stomps in up to four cardinal directions around the hero. A 16-unit raycast runs in each
 * direction. Any hit except a Chest blocks that direction, and each open direction spawns a stomp
 * attack carrying the hero's item and character effects plus a guaranteed daze. The whole cast
 * runs within one call, so abilityInProgress is set and cleared in the same frame. OnDisable also
 * clears the flag.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityStomp : Ability
{
	private PlayerHero playerHero;
	public AudioClip fxStomp;
	public GameObject stompPrefab;
	public LayerMask stompLayerMask;

	public override string abilityName {
		get { return "Stomp"; }
	}

	public override string shortDescription {
		get { return "Stomp the ground"; }
	}

	public override string description {
		get { return "Damage and slow enemy movement by 30%."; }	
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour)
	{
		string hex = ColourHelper.ColorToHex (textColour);
		string damageText = "<color=#" + hex + ">Damage: " + Damage (_playerHero.Damage, _abilityLevel) + "\nSlow Duration: " + DazeDuration(_abilityLevel) + "</color>";
		string fullText = description + "\n\n" + damageText;
		return fullText;
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnDisable ()
	{
		StopAllCoroutines ();
		StompComplete ();
	}

	public override bool CastAbility ()
	{
		if (!CanCast)
			return false;

		curCoolDown = coolDown;
		Stomp ();
		return true;

	}

	private int Damage (int playerDamage, int level)
	{
		// A hero with 10 damage at level 3 deals 10 + 6 = 16.
		return playerDamage + level * 2;
	}

	private float DazeDuration (int level)
	{
		// Level 3 dazes for 3 × 0.5 + 1.5 = 3 seconds.
		return level * 0.5f + 1.5f;
	}

	private void Stomp ()
	{
		playerHero.abilityInProgress = true;
		AudioSourceManager.instance.PlayAudio (fxStomp, AudioSourceManager.MixerType.FX);
		// Loop indices 0 to 3 map to up, right, down and left. The second switch below must use
		// the same order, so that each spawn matches the ray that checked it.
		for (int i = 0; i < 4; i++) {

			bool isBlocked = false;
			Vector2 rayDir = Vector2.zero;
			switch (i) {
			case 0:
				rayDir = Vector2.up;
				break;
			case 1:
				rayDir = Vector2.right;
				break;
			case 2:
				rayDir = Vector2.down;
				break;
			default:
				rayDir = Vector2.left;
				break;
			}

			RaycastHit2D hit = Physics2D.Raycast (playerHero.characterCenterTransform.position, rayDir, 16.0f, stompLayerMask);
			if (hit.collider != null) {
				// Chests do not block a stomp; any other collider on the mask within 16 units
				// cancels that direction only.
				if (hit.collider.tag != "Chest") {
					isBlocked = true;
				}
			}

			if (!isBlocked) {

				// values
				Vector3 spawnPos;
				Direction spawnDir;

				switch (i) {
				case 0:
					spawnPos = playerHero.transform.position + new Vector3 (0.0f, 16.0f, 0.0f);
					spawnDir = Direction.North;
					break;
				case 1:
					// East and west spawns sit 16 units out and 10 units lower, while north and
					// south spawns sit 16 units out on the axis.
					spawnPos = playerHero.transform.position + new Vector3 (16.0f, -10.0f, 0.0f);
					spawnDir = Direction.East;
					break;
				case 2:
					spawnPos = playerHero.transform.position + new Vector3 (0.0f, -16.0f, 0.0f);
					spawnDir = Direction.South;
					break;
				default:
					spawnPos = playerHero.transform.position + new Vector3 (-16.0f, -10.0f, 0.0f);
					spawnDir = Direction.West;
					break;
				}

				int damage = Damage (playerHero.Damage, abilityLevel);
				float dazeTime = DazeDuration (abilityLevel);
				int destroyTime = 4;
				int totalPierce = 2;

				GameObject newStomp = Instantiate (stompPrefab, spawnPos, Quaternion.identity);
				List<AttackEffect> allEffects = new List<AttackEffect> ();
				allEffects.AddRange (playerHero.GetItemAbilityEffects ());
				allEffects.AddRange (playerHero.GetCharacterAttackEffects ());
				// An inflictRate of 100 makes the daze part of every stomp, and its duration
				// follows the ability level.
				allEffects.Add (new AttackEffect { effectType = AttackEffectType.Daze, duration = dazeTime, inflictRate = 100});

				newStomp.GetComponent<StompParentAttack> ().InitiateStomp (playerHero, destroyTime, totalPierce, damage, allEffects.ToArray ());
				// The facing is set after InitiateStomp, so it is not yet set while InitiateStomp
				// runs.
				newStomp.GetComponent<StompParentAttack> ().facingDirection = spawnDir;
			}
		}
		StompComplete ();
	}

	private void StompComplete ()
	{
		playerHero.abilityInProgress = false;
	}
}
