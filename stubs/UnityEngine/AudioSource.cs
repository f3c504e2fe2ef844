// Stand-in for UnityEngine.AudioSource (engine, not rebuilt): see README.md.
using System.Collections.Generic;
using UnityEngine.Audio;

namespace UnityEngine
{
    // No sound output: tracks the playing state on the unscaled clock (audio ignores timeScale) and records the clips asked for.
    public class AudioSource : Behaviour
    {
        private const float SampleRate = 44100f;

        private float volumeValue = 1f;
        private bool loopValue;
        private bool playing;
        private bool paused;
        private float startTime;
        private float pausedAt;

        public AudioClip clip { get; set; }
        public bool playOnAwake { get; set; } = true;
        public AudioMixerGroup outputAudioMixerGroup { get; set; }

        // Every clip passed to Play or PlayOneShot, in order.
        public List<AudioClip> playedClips { get; } = new List<AudioClip>();

        public float volume
        {
            get { return volumeValue; }
            set { volumeValue = Mathf.Clamp01(value); }
        }

        public bool loop
        {
            get
            {
                return loopValue;
            }
            set
            {
                if (loopValue && !value && playing && clip != null && clip.length > 0f)
                {
                    float now = paused ? pausedAt : Time.unscaledTime;
                    float position = now - startTime;
                    if (position > 0f)
                    {
                        startTime = now - position % clip.length;
                    }
                }
                loopValue = value;
            }
        }

        public bool isPlaying
        {
            get
            {
                if (!playing || paused || clip == null)
                {
                    return false;
                }
                if (loopValue)
                {
                    return true;
                }
                // The end is decided by the clock alone. If a clip's length was never set, it
                // stays 0, so a non-looping source played without a delay reads as stopped the
                // first time this is checked. In Unity the clip's real duration would apply
                // instead.
                float elapsed = Time.unscaledTime - startTime;
                if (elapsed >= clip.length)
                {
                    playing = false;
                }
                return playing;
            }
        }

        public void Play()
        {
            if (paused && playing)
            {
                startTime = Time.unscaledTime - (pausedAt - startTime);
                paused = false;
                return;
            }
            StartClip(0f);
        }

        public void Play(ulong delay)
        {
            StartClip(delay / SampleRate);
        }

        public void PlayOneShot(AudioClip clip)
        {
            playedClips.Add(clip);
        }

        public void Pause()
        {
            if (playing && !paused)
            {
                paused = true;
                pausedAt = Time.unscaledTime;
            }
        }

        public void UnPause()
        {
            if (paused && playing)
            {
                startTime = Time.unscaledTime - (pausedAt - startTime);
                paused = false;
            }
        }

        public void Stop()
        {
            playing = false;
            paused = false;
        }

        private void StartClip(float delay)
        {
            playedClips.Add(clip);
            playing = true;
            paused = false;
            startTime = Time.unscaledTime + delay;
        }
    }
}
