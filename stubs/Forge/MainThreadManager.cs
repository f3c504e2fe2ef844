// Stand-in for BeardedManStudios.Network.Unity.MainThreadManager of Forge Networking (outside add-on, not rebuilt): see README.md.
using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.Threading;
using UnityEngine;

namespace BeardedManStudios.Network.Unity
{
    /// <summary>
    /// Runs on the main thread, in the Update of the live instance: the network polling (so every
    /// socket event is raised there) and the actions handed over by Run. While a socket is open
    /// or a LAN search runs, it also holds each frame to its length in real time, so that game
    /// time and the other program's time agree.
    /// </summary>
    public class MainThreadManager : MonoBehaviour
    {
        private static readonly ConcurrentQueue<Action> pending = new ConcurrentQueue<Action>();
        private static readonly Stopwatch frameClock = Stopwatch.StartNew();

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
            if (Instance != this)
            {
                return;
            }
            if (Networking.Active)
            {
                int rest = (int)(Time.unscaledDeltaTime * 1000f - frameClock.ElapsedMilliseconds);
                if (rest > 0)
                {
                    Thread.Sleep(rest);
                }
            }
            frameClock.Restart();
            Networking.Poll();
            Action action;
            while (pending.TryDequeue(out action))
            {
                action();
            }
        }
    }
}
