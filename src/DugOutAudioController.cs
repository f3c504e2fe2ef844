/*
 * Plays menu and shop or trainer entry sounds as one-shots on one AudioSource that Start adds to
 * this GameObject. Each method checks that source first, so calls made before Start are ignored,
 * and one-shots overlap instead of cutting each other off.
 */
using UnityEngine;

public class DugOutAudioController : MonoBehaviour {
	public AudioClip
	guiMove,
	guiSelect,
	guiBack,
	guiFail,

	shopEnter,
	trainerEnter;

	public AudioClip[]
	shopVoiceEnter,
	trainerVoiceEnter;

	private AudioSource thisAudio;

	void Start ()
	{
		thisAudio = gameObject.AddComponent<AudioSource>();
	}

	public void PlayGUIMove()
	{
		if (thisAudio != null)
		{
			thisAudio.PlayOneShot(guiMove);
		}
	}

	public void PlayGUISelect()
	{
		if (thisAudio != null)
		{
			thisAudio.PlayOneShot(guiSelect);
		}
	}

	public void PlayGUIBack()
	{
		if (thisAudio != null)
		{
			thisAudio.PlayOneShot(guiBack);
		}
	}

	public void PlayGUIFail()
	{
		if (thisAudio != null)
		{
			thisAudio.PlayOneShot(guiFail);
		}
	}

	public void PlayShopEnter()
	{
		if (thisAudio != null)
		{
			thisAudio.PlayOneShot(shopEnter);
		}
	}

	public void PlayerShopVoiceEnter()
	{
		if (thisAudio != null)
		{
			// Random.Range with int bounds excludes the upper bound, so any index from 0 to
			// Length-1 can be picked.
			thisAudio.PlayOneShot(shopVoiceEnter[Random.Range(0, shopVoiceEnter.Length)]);
		}
	}

	public void PlayTrainerEnter()
	{
		if (thisAudio != null)
		{
			thisAudio.PlayOneShot(trainerEnter);
		}
	}

	public void PlayerTrainerVoiceEnter()
	{
		if (thisAudio != null)
		{
			// Same uniform pick as the shop voice, over trainerVoiceEnter.
			thisAudio.PlayOneShot(trainerVoiceEnter[Random.Range(0, trainerVoiceEnter.Length)]);
		}
	}
}
