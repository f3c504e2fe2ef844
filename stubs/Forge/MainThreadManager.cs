// Stand-in for BeardedManStudios.Network.Unity.MainThreadManager of Forge Networking (outside add-on, not rebuilt): see README.md.
using System;
using System.Collections.Concurrent;
using UnityEngine;

namespace BeardedManStudios.Network.Unity
{
    /// <summary>
    /// Runs actions handed over from any thread on the main thread, in the Update of the scene's
    /// instance.
    /// </summary>
    public class MainThreadManager : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();

        public static MainThreadManager Instance { get; private set; }

        public static void Run(Action action)
        {
            pending.Enqueue(action);
        }

        void Awake()
        {
            Instance = this;
        }

        void Update()
        {
            Action action;
            while (pending.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
