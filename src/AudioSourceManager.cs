/*
 * Keeps pools of AudioSources for each mixer category, so callers can play clips without owning a
 * source, and routes each source through the AudioMixerGroup chosen by MixerType. A static
 * instance, found or created on first use, is the entry point. Awake builds small pools. PlayAudio
 * reuses an idle source from the category's list or adds a new one, except that FX stops growing
 * at a cap and NPC and HeroWords never grow. Hero voice lines use one dedicated source that
 * remembers its speaker, so only that hero can stop it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Audio;

public class AudioSourceManager : MonoBehaviour
{

    public enum MixerType
    {
        FX, DungeonMaster, NPC, HeroBasic, HeroWords, FXLoud
    }

    /// <summary>
    /// Backing store for instance; set by the first Awake to run or by the instance getter.
    /// </summary>
    public static AudioSourceManager AudioSourceManagerInstance;

    public UnityEngine.Audio.AudioMixerGroup fxMixer;
    public UnityEngine.Audio.AudioMixerGroup fxLoudMixer;
    public UnityEngine.Audio.AudioMixerGroup dungeonMasterMixer;
    public UnityEngine.Audio.AudioMixerGroup npcMixer;
    public UnityEngine.Audio.AudioMixerGroup heroBasicMixer;
    public UnityEngine.Audio.AudioMixerGroup heroWordsMixer;

    public AudioMixerSnapshot mainSnap;
    public AudioMixerSnapshot pauseSnap;

    /// <summary>
    /// Returns the stored manager, else the first one found in the scene, else a new GameObject
    /// with this component; a manager made that way has no mixer groups or snapshots assigned.
    /// </summary>
    public static AudioSourceManager instance
    {
        get
        {
            if (AudioSourceManagerInstance == null)
            {
                AudioSourceManagerInstance = (AudioSourceManager)FindObjectOfType(typeof(AudioSourceManager));

                if (AudioSourceManagerInstance == null)
                {
                    GameObject sfxManager = new GameObject("AudioSourceManager");
                    AudioSourceManagerInstance = sfxManager.AddComponent<AudioSourceManager>();
                }
            }

            return AudioSourceManagerInstance;
        }
    }

    /// <summary>
    /// Upper bound on the FX list only; the other growable lists have no bound.
    /// </summary>
    int maxFxSources = 20;

    List<AudioSource> fxAudioSources = new List<AudioSource>();
    List<AudioSource> fxLoudAudioSources = new List<AudioSource>();
    List<AudioSource> dmAudioSources = new List<AudioSource>();
    List<AudioSource> npcAudioSources = new List<AudioSource>();
    List<AudioSource> heroBasicSources = new List<AudioSource>();
    /// <summary>
    /// Single source shared by every hero's spoken lines; curHero records who last started it.
    /// </summary>
    AudioSource heroWordsSource;
    HeroType curHero;

    /// <summary>
    /// Running counter that only makes source GameObject names unique, e.g. the first pooled source
    /// is named AudioSource_0__FX.
    /// </summary>
    int sourceNameIndex = 0;

    /// <summary>
    /// Keeps an instance already set, so a second manager does not replace the static reference.
    /// </summary>
    void Awake()
    {
        if (AudioSourceManagerInstance == null)
            AudioSourceManagerInstance = this;

        // Pre-creates 3 FX, 3 FXLoud and 3 DungeonMaster sources, then 1 NPC, 1 HeroBasic and 1
        // hero-words source, 12 in all.
        for (int i = 0; i < 3; i++)
        {
            fxAudioSources.Add(NewAudioSource(MixerType.FX));
            fxLoudAudioSources.Add(NewAudioSource(MixerType.FXLoud));

            dmAudioSources.Add(NewAudioSource(MixerType.DungeonMaster));
        }

        npcAudioSources.Add(NewAudioSource(MixerType.NPC));

        heroBasicSources.Add(NewAudioSource(MixerType.HeroBasic));

        heroWordsSource = NewAudioSource(MixerType.HeroWords);
    }

    /// <summary>
    /// Returns the source now playing the clip, or null when the clip is dropped.
    /// </summary>
    public AudioSource PlayAudio(AudioClip _clip, MixerType _mix = MixerType.FX)
    {
        // HeroWords has no case below, so for it this empty list stays and no pooled source is
        // found.
        List<AudioSource> sources = new List<AudioSource>();
        AudioSource source = null;

        switch (_mix)
        {
            case MixerType.FX:
                sources = fxAudioSources;
                break;

            case MixerType.FXLoud:
                sources = fxLoudAudioSources;
                break;

            case MixerType.DungeonMaster:
                sources = dmAudioSources;
                break;

            case MixerType.NPC:
                sources = npcAudioSources;
                break;

            case MixerType.HeroBasic:
                sources = heroBasicSources;
                break;
        }

        // Scans the whole list, so the last idle source is picked, not the first.
        for (int i = 0; i < sources.Count; i++)
        {
            if (!sources[i].isPlaying)
            {
                source = sources[i];
            }
        }

        if (source == null)
        {
            // Example: with 20 FX sources all busy the clip is dropped; with 19 busy a 20th is
            // created and kept.
            if (_mix == MixerType.FX && fxAudioSources.Count == maxFxSources) // FX Audio Max Count Cap
            {
                return null;
            }
            else if (_mix == MixerType.HeroWords || _mix == MixerType.NPC) // Hero Words Audio Cap
            {
                return null;
            }
            else
            {
                // The new source joins the category's list and is reused by later calls once idle.
                source = NewAudioSource(_mix);
                sources.Add(source);
            }
        }

        source.clip = _clip;
        source.Play();
        return source;
    }

    /// <summary>
    /// While any hero's line is still playing, the new line is dropped instead of interrupting it.
    /// </summary>
    public void PlayAudio(AudioClip _clip, HeroType hero)
    {
        if (heroWordsSource.isPlaying)
        {
            return;
        }

        curHero = hero;
        heroWordsSource.clip = _clip;
        heroWordsSource.Play();
    }

    /// <summary>
    /// Stops only when the caller is the hero whose line is playing, so one hero cannot cut off
    /// another.
    /// </summary>
    public void StopHeroWordsAudio(HeroType hero)
    {
        if (heroWordsSource.isPlaying && hero == curHero)
        {
            heroWordsSource.Stop();
        }
    }

    public void SetMainSnap()
    {
        // A zero transition time switches snapshot at once.
        mainSnap.TransitionTo(0f);
    }

    public void SetPauseSnap()
    {
        pauseSnap.TransitionTo(0f);
    }

    /// <summary>
    /// Each source is a child GameObject, so it moves and is destroyed with the manager;
    /// playOnAwake is off so it sounds only when PlayAudio calls Play.
    /// </summary>
    AudioSource NewAudioSource(MixerType _mix)
    {
        GameObject source = new GameObject("AudioSource_" + sourceNameIndex + "__" + _mix.ToString());
        source.transform.SetParent(transform);
        sourceNameIndex++;

        AudioSource audioSource = source.AddComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.playOnAwake = false;
        audioSource.outputAudioMixerGroup = GetMixGroup(_mix);

        return audioSource;
    }

    AudioMixerGroup GetMixGroup(MixerType _mix)
    {
        switch (_mix)
        {
            case MixerType.FX:
                return fxMixer;

            case MixerType.FXLoud:
                return fxLoudMixer;

            case MixerType.DungeonMaster:
                return dungeonMasterMixer;

            case MixerType.NPC:
                return npcMixer;

            case MixerType.HeroBasic:
                return heroBasicMixer;

            case MixerType.HeroWords:
                return heroWordsMixer;
        }

        // Reached only for a value outside the enum's named members.
        return fxMixer;
    }
}
