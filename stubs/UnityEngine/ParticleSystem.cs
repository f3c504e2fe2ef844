// Stand-in for UnityEngine.ParticleSystem (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // No particles are simulated: keeps whether the system was started or stopped.
    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }
}
