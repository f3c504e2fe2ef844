/*
 * Plays a random clip from the array for the chosen ability through AudioSourceManager, tagged
 * with the hero. It also stops that hero's voice lines through the same manager.
 */
using UnityEngine;

public class PlayerHeroAudio : MonoBehaviour {

	// Hero Clips
	public enum Clip { 
		Ability1,
		Ability2,
		Ability3,
		Ability4
	}

	public AudioClip[] fxAbility1;
	public AudioClip[] fxAbility2;
	public AudioClip[] fxAbility3;
	public AudioClip[] fxAbility4;			// ultimate


	public void PlayAudio(Clip _clip, HeroType hero) {
		AudioClip[] temp = fxAbility1;

		switch (_clip) {
		case Clip.Ability1:
			temp = fxAbility1;
			break;
		case Clip.Ability2:
			temp = fxAbility2;
			break;
		case Clip.Ability3:
			temp = fxAbility3;
			break;
		case Clip.Ability4:
			temp = fxAbility4;
			break;
		}

		// Empty arrays play nothing, and the integer Random.Range excludes its upper bound, so
		// every clip in the array can play.
		if (temp.Length > 0) {
			AudioSourceManager.instance.PlayAudio(temp[Random.Range(0, temp.Length)], hero);
		}
		
	}

	// Stop ability hero words
	public void StopAudio(HeroType hero) {
		AudioSourceManager.instance.StopHeroWordsAudio(hero);
	}
}
