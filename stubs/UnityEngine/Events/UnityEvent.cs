// Stand-in for UnityEngine.Events.UnityEvent and UnityAction (engine, not rebuilt): see README.md.
using System.Collections.Generic;

namespace UnityEngine.Events
{
    /// <summary>
    /// Calls a snapshot of the added listeners in order on Invoke.
    /// </summary>
    public delegate void UnityAction();

    public class UnityEvent
    {
        private readonly List<UnityAction> listeners = new List<UnityAction>();

        public void AddListener(UnityAction call)
        {
            listeners.Add(call);
        }

        public void RemoveListener(UnityAction call)
        {
            listeners.Remove(call);
        }

        public void Invoke()
        {
            UnityAction[] calls = listeners.ToArray();
            for (int i = 0; i < calls.Length; i++)
            {
                calls[i]();
            }
        }
    }
}
