/*
 * A race checkpoint: during Game, a living player entering it offers this flagId to
 * RaceFlagCapture. The sound and particles play only when that call returns true.
 */
using UnityEngine;

public class RaceFlag : MonoBehaviour
{
	public int flagId;
	public GameObject[] spawnParticles;
	public AudioClip fxCheckPoint;

	void OnTriggerEnter2D (Collider2D col)
	{
		if (TournamentController.instance.gameState == TournamentController.GameState.Game) {
			if (col.tag == "Player") {
				PlayerHero scriptPH = col.gameObject.GetComponent<PlayerHero> ();
				if (scriptPH.alive) {
					if (scriptPH.RaceFlagCapture (flagId)) {
						AudioSourceManager.instance.PlayAudio (fxCheckPoint, AudioSourceManager.MixerType.FX);
						// Particles are indexed by the player's TeamId, so spawnParticles needs an
						// entry for each team.
						Instantiate (spawnParticles [scriptPH.TeamId], transform.position, Quaternion.identity);
					}
				}
			}
		}
	}
}
