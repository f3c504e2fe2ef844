/*
 * Bomb variant that, when its timer ends, sends lightning bolts outward in the four cardinal
 * directions instead of one explosion.
 */
using UnityEngine;
using System.Collections;

public class BombShockAttack : BombAttack {

	public LayerMask boltLayerMask;

	public override IEnumerator BombTimer (float timer) {
		while (timer > 0f) {
			timer -= Time.deltaTime;
			yield return new WaitForFixedUpdate();
		}
		
		AudioSourceManager.instance.PlayAudio(fxExplosion, AudioSourceManager.MixerType.FX);
		LightningAbility();
		Destroy(gameObject);
	}

	private void LightningAbility () {
		CameraShake.instance.ShakeCamera(0.5f);
			
		// Up to four bolts, each spawned 24 units out from the bomb's position.
		for (int i = 0; i < 4; i++) { // four directions
			Vector3 spawnPos = Vector3.zero;
			Vector3 eulerAngles = Vector3.zero;
			Direction dir = Direction.North;

			// Each direction pairs a facing with a rotation (90 for North, 0 for East, -90 for
			// South, 180 for West) and a spawn point 24 units along that axis.
			if (i == 0) {
				dir = Direction.North;
				eulerAngles = new Vector3(0f, 0f, 90f);

				spawnPos = transform.position + new Vector3(0f, 24f, 0f);
			}
			else if (i == 1) {
				dir = Direction.East;
				eulerAngles = new Vector3(0f, 0f, 0f);

				spawnPos = transform.position + new Vector3(24f, 0f, 0f);
			}
			else if (i == 2) {
				dir = Direction.South;
				eulerAngles = new Vector3(0f, 0f, -90f);

				spawnPos = transform.position + new Vector3(0f, -24f, 0f);
			}
			else {
				dir = Direction.West;
				eulerAngles = new Vector3(0f, 0f, 180f);

				spawnPos = transform.position + new Vector3(-24f, 0f, 0f);
			}
			
			// check for collider in the bolt's direction:
			int rayLength = 24;
			Vector2 raySpawn = transform.position;
			RaycastHit2D hit = Physics2D.Raycast(raySpawn, DirectionHelper.DirectionToPoint(dir), rayLength, boltLayerMask);
			// A boltLayerMask collider within 24 units blocks that direction and no bolt spawns
			// there, so a wall just north of the bomb leaves three bolts.
			if (hit.collider != null) {
				continue;
			}

			int lengthOfBolt = 5;

			GameObject lightBolt = Instantiate(explosionAttack, spawnPos, Quaternion.Euler(eulerAngles));
			// Each bolt gets team -1, a length of 5 and the bomb's stored character and damage.
			lightBolt.GetComponent<LightningParentAttack>().InitiateLightning(gameCharacter, -1, explosionDamage, lengthOfBolt, dir);
		}
	}
}
