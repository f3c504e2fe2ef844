// Stand-in for UnityEngine.Audio.AudioMixerGroup and AudioMixerSnapshot (engine, not rebuilt): see README.md.
namespace UnityEngine.Audio
{
    public class AudioMixerGroup : Object
    {
    }

    public class AudioMixerSnapshot : Object
    {
        // The snapshot most recently transitioned to, and that transition's time in seconds.
        public static AudioMixerSnapshot current { get; private set; }
        public static float currentTransitionTime { get; private set; }

        public void TransitionTo(float timeToReach)
        {
            current = this;
            currentTransitionTime = timeToReach;
        }
    }
}
