/*
 * Fire wall ability that spawns one burning wall in front of the hero. CastAbility checks CanCast
 * and starts the cooldown. FireWall then raycasts along the facing direction to choose a spawn
 * point short of any obstacle. It instantiates the wall prefab and passes the hero, damage,
 * collected attack effects and duration to its FireWallParentAttack. The hero's abilityInProgress
 * flag is set and cleared within that one call, so the hero is only marked busy while the wall is
 * being set up.
 */
using UnityEngine;
using System.Collections.Generic;

public class AbilityFireWall : Ability
{
	private PlayerHero playerHero;
	public LayerMask fireLayerMask;
	public AudioClip fxFireWall;
	public GameObject abilityAttackFirePrefab;

	public override string abilityName {
		get{ return "Firewall"; }
	}

	public override string shortDescription {
		get{ return "Block your enemies path"; }
	}

	public override string description {
		get{ return "Raise a wall of flame to burn and cut off enemies."; }
	}

	public override string LongDescription (int _abilityLevel, PlayerHero _playerHero, Color textColour){
		string colourHex = ColourHelper.ColorToHex (textColour);
		return description +
		"\n\n<color=#"+colourHex+">" +
		"Damage: " + Damage(_playerHero.Damage, _abilityLevel) + 
		"\nDuration: " + Duration(_abilityLevel) +
		"</color>";
	}

	public override void Initiate ( PlayerHero _playerHero, int _abilityLevel)
	{
		playerHero = _playerHero;
		abilityLevel = _abilityLevel;
	}

	/// <summary>
	/// Stops coroutines and clears the hero's busy flag so a disabled ability does not leave the
	/// hero stuck in progress.
	/// </summary>
	void OnDisable(){
		StopAllCoroutines ();
		FireWallComplete ();
	}

	public override bool CastAbility ()
	{
		// A failed check returns before the cooldown is touched, so a blocked cast costs nothing.
		if (!CanCast) {
			return false;
		}
		curCoolDown = coolDown;
		FireWall();
		return true;
	}

	/// <summary>
	/// Integer division drops the remainder: player damage 9 at level 2 gives 4 + 2 = 6.
	/// </summary>
	private int Damage(int playerDamage, int level){
		return playerDamage / 2 + level;
	}

	/// <summary>
	/// Duration grows by 2 per level: level 3 gives 3 * 2 + 4 = 10.
	/// </summary>
	private float Duration(int level){
		return level * 2 + 4;
	}

	private void FireWall()
	{
		playerHero.abilityInProgress = true;
		AudioSourceManager.instance.PlayAudio (fxFireWall, AudioSourceManager.MixerType.FX);

		Vector2 raySpawn;
		raySpawn = playerHero.transform.position;
		
		// The ray reaches further when facing north (60 against 48). This ray length is separate
		// from the 48-unit spawn distance used when nothing is hit.
		int length = 48;
		if (playerHero.FacingDirection == Direction.North) {
			length = 60;
		}
		
		Vector2 curDirPoint = DirectionHelper.DirectionToPoint (playerHero.FacingDirection);
		
		RaycastHit2D hit = Physics2D.Raycast (raySpawn, curDirPoint, length, fireLayerMask);
		Vector3 attackPos = Vector3.zero;
		// Chests do not block the wall. Any other hit pulls the spawn point back from the hit
		// point toward the hero: by 24 when facing north and by 12 otherwise. For example, facing
		// east with a wall 30 units from the centre, the fire spawns at the hit point minus 12
		// along the facing direction. If the obstacle is closer than that pull-back, the fire
		// spawns on the character centre instead.
		if (hit.collider != null && hit.collider.tag != "Chest") {
			if (playerHero.FacingDirection == Direction.North & Vector3.Distance(hit.point, playerHero.characterCenterTransform.position) > 24){
				attackPos = hit.point - curDirPoint * 24;
			} else if (playerHero.FacingDirection != Direction.North & Vector3.Distance(hit.point, playerHero.characterCenterTransform.position) > 12){
				attackPos = hit.point - curDirPoint * 12;
			} else {
				attackPos = playerHero.characterCenterTransform.position;
			}
		} else {
			// With no blocking hit, the wall goes 48 steps of the facing direction out from the
			// hero's position.
			attackPos = playerHero.transform.position + (Vector3)curDirPoint * 48;
		}
	
		GameObject newFire = Instantiate (abilityAttackFirePrefab, attackPos, Quaternion.identity);

		int damage = Damage(playerHero.Damage, abilityLevel);

		// Item ability effects come first, then character attack effects; the array handed to the
		// wall is a snapshot of this list.
		List<AttackEffect> attackEffects = new List<AttackEffect>();
		attackEffects.AddRange(playerHero.GetItemAbilityEffects());
		attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
		
		//Quick fix as don't have time to write a proper fix for drakes passive of fire spell on all abilities - so added here as it looks the same
		if (playerHero.heroType == HeroType.Drake && playerHero.heroType == HeroType.Drake && playerHero.abilityLevels[0] > 0){
			attackEffects.Add(new AttackEffect{effectType = AttackEffectType.Fire, level = playerHero.abilityLevels[0]});
		}
		
		newFire.GetComponent<FireWallParentAttack> ().InitiateFireWall (playerHero, damage, attackEffects.ToArray(), Duration(abilityLevel));

		// The busy flag is released in the same call that spawned the wall.
		FireWallComplete ();
	}

	private void FireWallComplete ()
	{
		// Null check because OnDisable can run before Initiate has stored a hero.
		if (playerHero != null) {
			playerHero.abilityInProgress = false;
		}
	}
}
