/*
 * Light beam ability that spawns a stunning wrath attack near the hero. CastAbility checks CanCast
 * and starts the cooldown. Wrath picks a spawn point from a short raycast and the facing
 * direction, then builds the damage and stun effect. It hands these to the prefab's
 * WrathParentAttack along with fixed beam and repeat counts. The hero's busy flag is set and
 * cleared within that single call.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityWrath : Ability
{

	private PlayerHero playerHero;

	public AudioClip fxWrath;
	public GameObject wrathPrefab;
	public LayerMask wrathLayerMask;

	public override string abilityName {
		get{ return "Wrath"; }
	}

	public override string shortDescription {
		get{ return "Beams of light that stun"; }
	}

	public override string description {
		get{ return "Beams of light that damage and stun enemies."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string colourHex = ColourHelper.ColorToHex (textColour);
		return description +
		"\n\n<color=#"+colourHex+">" +
		"Damage: " + Damage(_playerHero.Damage, _abilityLevel) + 
		"\nStun: " + StunDuration(_abilityLevel) +
		"</color>";
	}

	public override void Initiate (PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	void OnDisable(){
		StopAllCoroutines ();
		WrathComplete ();
	}
	
	public override bool CastAbility ()
	{
		if (!CanCast) {
			return false;
		}
		curCoolDown = coolDown;
		Wrath ();
		return true;
	}

	private int Damage(int playerDamage, int level){
		// Player damage 9 at level 3 gives 4 + 6 = 10.
		return playerDamage / 2 + level * 2;
	}

	/// <summary>
	/// Takes a float, so the int level converts implicitly: level 3 gives 1.2 + 0.4 = 1.6.
	/// </summary>
	float StunDuration(float level)
	{
		return level * 0.4f + 0.4f;
	}

	private void Wrath ()
	{
		playerHero.abilityInProgress = true;
		AudioSourceManager.instance.PlayAudio (fxWrath, AudioSourceManager.MixerType.FX);
		
		Vector3 attackPos = Vector3.zero;

		Vector2 curDirPoint = DirectionHelper.DirectionToPoint (playerHero.FacingDirection);
		RaycastHit2D hit = Physics2D.Raycast (playerHero.characterCenterTransform.position, curDirPoint, 16f, wrathLayerMask);
		// A non-Chest obstacle within 16 units puts the attack on the hero's own position instead
		// of ahead.
		if (hit.collider != null && hit.collider.tag != "Chest") {
			attackPos = playerHero.transform.position;
		} else if (playerHero.FacingDirection == Direction.North) {
			attackPos = playerHero.transform.position + new Vector3(0,16,0);
		}else if (playerHero.FacingDirection == Direction.East) {	
			attackPos = playerHero.transform.position + new Vector3(16,-10,0);
		}else if (playerHero.FacingDirection == Direction.South) {//South is the bottom of the screen, along the screens y axis
			attackPos = playerHero.transform.position + new Vector3(0,-16,0);
		}else {
			attackPos = playerHero.transform.position + new Vector3(-16,-10,0);
		}
		
		int damage = Damage (playerHero.Damage, abilityLevel);
		float stunDuration = StunDuration (abilityLevel);
		// Fixed values for every level: 20 hit repeats and 6 beams go to InitiateWrath unchanged.
		int hitRepeat = 20;
		int numBeams = 6;
		GameObject newWrath = Instantiate (wrathPrefab, attackPos, Quaternion.identity);
		
		List<AttackEffect> attackEffects = new List<AttackEffect>();
		attackEffects.AddRange(playerHero.GetItemAbilityEffects());
		attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
		// The stun uses the level-based duration with an inflict rate of 100, added after item and
		// character effects.
		attackEffects.Add (new AttackEffect { effectType = AttackEffectType.Stun, duration = stunDuration, inflictRate = 100 });
		
		newWrath.GetComponent<WrathParentAttack> ().InitiateWrath (playerHero, hitRepeat, numBeams, damage, attackEffects.ToArray());
		
		WrathComplete ();
	}
	
	private void WrathComplete ()
	{
		// Also called by OnDisable, so a disabled ability releases the hero's busy flag.
		playerHero.abilityInProgress = false;
	}
}
