/*
 * Runs the experience-gain loop and the level-up sound on two AudioSources that Awake adds to this
 * GameObject, both routed to mixGroup. The token sound goes to the shared manager's FX pool.
 */
using UnityEngine;
using UnityEngine.Audio;

public class ExperienceAudio : MonoBehaviour
{
    public static ExperienceAudio instance;

    public AudioClip expGainFx;
    public AudioClip levelUpFx;
    public AudioClip tokenFX;
    public AudioMixerGroup mixGroup;

    /// <summary>
    /// Awake replaces these instances with the components it adds.
    /// </summary>
    AudioSource expGainAudioSource = new AudioSource();
    AudioSource levelUpAudioSource = new AudioSource();

    void Awake()
    {
        instance = this;

        expGainAudioSource = gameObject.AddComponent<AudioSource>();
        expGainAudioSource.clip = expGainFx;
        expGainAudioSource.loop = true;
        expGainAudioSource.playOnAwake = false;
        expGainAudioSource.outputAudioMixerGroup = mixGroup;

        levelUpAudioSource = gameObject.AddComponent<AudioSource>();
        levelUpAudioSource.clip = levelUpFx;
        levelUpAudioSource.playOnAwake = false;
        levelUpAudioSource.outputAudioMixerGroup = mixGroup;
    }

    public void StartExpGain()
    {
        // Play restarts the loop from the beginning even if it is already running.
        expGainAudioSource.loop = true;
        expGainAudioSource.Play();
    }

    public void StopExpGain()
    {
        // Turning looping off lets the current pass finish and then stop, instead of cutting it
        // off.
        expGainAudioSource.loop = false;
    }

    public void PlayToken()
    {
        AudioSourceManager.instance.PlayAudio(tokenFX);
    }

    public void PlayLevel()
    {
        // A level-up requested while the previous one still sounds is skipped, not restarted.
        if (!levelUpAudioSource.isPlaying)
        {
            levelUpAudioSource.Play();
        }
    }
}
