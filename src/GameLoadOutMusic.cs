/*
 * Switches one music source among looping tracks for hero select, mid game and victory. Each call
 * sets the clip and calls Play, which restarts from the start even if the same track is already
 * playing.
 */
using UnityEngine;

public class GameLoadOutMusic : MonoBehaviour 
{
	public static GameLoadOutMusic instance;
	public AudioSource musicAudioSource;

	public AudioClip heroSelectMusic;
	public AudioClip midGameMusic;
	public AudioClip victoryMusic;

	void Awake()
	{
		instance = this;
	}

	public void PlayHeroSelectMusic()
	{
		musicAudioSource.loop = true;
		musicAudioSource.clip = heroSelectMusic;
		musicAudioSource.Play();
	}

	public void PlayMidGameMusic()
	{
		musicAudioSource.loop = true;
		musicAudioSource.clip = midGameMusic;
		musicAudioSource.Play();
	}

	public void PlayVictoryMusic()
	{
		musicAudioSource.loop = true;
		musicAudioSource.clip = victoryMusic;
		musicAudioSource.Play();
	}
}
