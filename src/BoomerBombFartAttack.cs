/*
 * Boomer bomb variant that, when its timer ends, plays the explosion sounds and spawns a fart
 * cloud instead of an explosion.
 */
using UnityEngine;

public class BoomerBombFartAttack : BoomerBombAttack {

	public override void Explode () {
		foreach(var sound in fxExplosion) {
			AudioSourceManager.instance.PlayAudio(sound, AudioSourceManager.MixerType.FX);
		}	
		
		Fart();
		Destroy(gameObject);
	}

	private void Fart () {
		CameraShake.instance.ShakeCamera(0.5f);
		
		GameObject fartAttackObj = Instantiate(explosionAttack, transform.position, Quaternion.identity);
		fartAttackObj.GetComponent<FartCloudAttack>().Initiate(gameCharacter, -1, 3f, 25);

		Destroy(gameObject);
	}
}
