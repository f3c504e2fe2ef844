/*
 * Runs tournament audio on four assigned AudioSources: a crowd loop started in Start, match music,
 * sudden-death music and a one-off effects source. Cheers and score cues go to the shared manager.
 * Update pauses and resumes match music as time scale reaches 0 or 1. Stopping music fades it out
 * with a coroutine that leaves volume at 0, so each play method sets volume back to 1.
 */
using UnityEngine;
using System.Collections;

public class TournamentAudio : MonoBehaviour 
{
	public static TournamentAudio instance;

	public AudioClip crowdMusic;
	public AudioClip[] gameMusic;
	public AudioClip suddendDeathMusic;

	public AudioClip fxRoundEnd;
	public AudioClip[] fxCrowdCheer;
	public AudioClip fxScore;
	public AudioClip fxObjectiveUpdate;

	public AudioSource musicAudioSource;
	public AudioSource suddenDeathAudioSource;
	public AudioSource crowdAudioSource;
	public AudioSource fxAudioSource;

	/// <summary>
	/// Index of the current match track; -1 until PlayGameMusic first runs.
	/// </summary>
	int curGameMusicIndex = -1;

	/// <summary>
	/// Makes Pause and UnPause act only on a change of state, not every frame.
	/// </summary>
	bool musicPaused = false;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		crowdAudioSource.loop = true;
		crowdAudioSource.clip = crowdMusic;
		crowdAudioSource.Play();
	}

	void Update()
	{
		PauseCheckUpdate();

		// Each Space press plays the round-end effect.
		if (Input.GetKeyDown(KeyCode.Space))
		{
			PlayRoundEndFx();
		}
	}

	public void PlayGameMusic()
	{
		// Match music plays once rather than looping.
		musicAudioSource.loop = false;
		musicAudioSource.volume = 1f;
		curGameMusicIndex = Random.Range(0, gameMusic.Length);
		musicAudioSource.clip = gameMusic[curGameMusicIndex];
		musicAudioSource.Play();
	}

	public void StopGameMusic()
	{
		StartCoroutine(FadeAudioSource(false, 0.2f, musicAudioSource));
	}

	public void PlayRoundEndFx()
	{
		fxAudioSource.clip = fxRoundEnd;
		fxAudioSource.Play();
	}

	public void PauseCheckUpdate()
	{
		// The comparisons are exact: a time scale such as 0.5 changes nothing, and music paused at
		// 0 stays paused until the scale is exactly 1.
		if (Time.timeScale == 0 && !musicPaused)
		{
			musicPaused = true;
			musicAudioSource.Pause();
		}
		else if (Time.timeScale == 1 && musicPaused)
		{
			musicPaused = false;
			musicAudioSource.UnPause();
		}
	}

	public void PlaySuddenDeathMusic()
	{
		musicAudioSource.Stop();
		suddenDeathAudioSource.loop = true;
		suddenDeathAudioSource.volume = 1f;
		suddenDeathAudioSource.clip = suddendDeathMusic;
		// Starts after a delay of 8820 samples.
		suddenDeathAudioSource.Play(8820);
	}

	public void StopSuddenDeathMusic()
	{
		StartCoroutine(FadeAudioSource(false, 0.2f, suddenDeathAudioSource));

		// Setting the clip and calling Play replaces anything already playing on the effects
		// source.
		fxAudioSource.clip = fxRoundEnd;
		fxAudioSource.Play();
	}

	public void PlayCrowdCheer()
	{
		AudioSourceManager.instance.PlayAudio(fxCrowdCheer[Random.Range(0, fxCrowdCheer.Length)]);
	}
	
	public void PlayObjectiveUpdate()
	{
		AudioSourceManager.instance.PlayAudio(fxObjectiveUpdate, AudioSourceManager.MixerType.FXLoud);
	}

	public void PlayScore()
	{
		AudioSourceManager.instance.PlayAudio(fxScore, AudioSourceManager.MixerType.FXLoud);
	}

	/// <summary>
	/// Waits delay seconds, then starts the fade without delay.
	/// </summary>
	IEnumerator FadeAudioSource(bool fadeIn, float duration, float delay, AudioSource audioSource)
	{
		yield return new WaitForSeconds(delay);
		StartCoroutine(FadeAudioSource(fadeIn, duration, audioSource));
	}

	IEnumerator FadeAudioSource(bool fadeIn, float duration, AudioSource audioSource)
	{
		int fadeDir = fadeIn ? 1 : -1;
        
		while (audioSource.volume != (fadeIn ? 1 : 0))
		{
			// Each step changes volume by deltaTime divided by duration; e.g. a 0.2 s duration
			// with a 0.02 s step gives 0.1 per step, about 10 steps from 1 to 0.
			audioSource.volume += ((1 / (duration / Time.deltaTime)) * fadeDir);
			yield return new WaitForFixedUpdate();
		}

		// Snaps to the exact end value once the loop ends.
		if (fadeIn)
		{
			audioSource.volume = 1;
		}
		else
		{
			audioSource.volume = 0;
		}
	}
}
