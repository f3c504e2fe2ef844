// Stand-in for UnityEngine.Animator (engine, not rebuilt): see README.md.
using System.Collections.Generic;

namespace UnityEngine
{
    // No state machine: keeps the parameters and the triggers it was given.
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public List<string> firedTriggers { get; } = new List<string>();

        public float playbackTime { get; set; }

        public bool inPlayback { get; private set; }

        public void SetTrigger(string name)
        {
            firedTriggers.Add(name);
        }

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }

        public bool GetBool(string name)
        {
            bool value;
            bools.TryGetValue(name, out value);
            return value;
        }

        public void StartPlayback()
        {
            inPlayback = true;
        }

        public void StopPlayback()
        {
            inPlayback = false;
        }
    }
}
