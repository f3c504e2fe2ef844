/*
 * Adds a smoke cloud to the projectile basic attack, placed six units from the given spawn
 * position in the hero's facing direction.
 */
using UnityEngine;

public class AbilityBasicAttackGasket : AbilityBasicAttackProjectile
{
	public GameObject smokeCloud;

	public override void AttackSpecialRules(AttackBase attackBase, Vector3 spawnPos)
	{
		// spawnPos is a struct copy, so these shifts move only the cloud; any other facing leaves
		// the cloud at the unshifted position.
		if (playerHero.FacingDirection == Direction.North) {
			spawnPos += new Vector3(0f, 6f, 0f);
		} else if (playerHero.FacingDirection == Direction.East) {
			spawnPos += new Vector3(6f, 0f, 0f);
		} else if (playerHero.FacingDirection == Direction.South) {
			spawnPos += new Vector3(0f, -6f, 0f);
		} else if (playerHero.FacingDirection == Direction.West) {
			spawnPos += new Vector3(-6f, 0f, 0f);
		}
		Instantiate(smokeCloud, spawnPos, Quaternion.identity);
	}
}
