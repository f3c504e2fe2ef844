// Stand-in for the Unity player loop (engine host, not rebuilt): see README.md.
using System;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class EngineHost
    {
        /// <summary>
        /// Every frame is a fixed 0.02 s step, not the measured frame time Unity uses. The
        /// fixed-update accumulator gains 0.02 s times Time.timeScale each frame. With a 0.02 s
        /// fixedDeltaTime, timeScale 1 gives exactly one fixed step per Step. Timescale 0.5 adds
        /// 0.01 s per frame, so a fixed step runs on every second Step.
        /// </summary>
        const double FrameStep = 0.02;
        const double Tolerance = 1e-4;

        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        static readonly List<string> sceneOrder = new List<string>();
        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<MonoBehaviour> updaters = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> fixedUpdaters = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> lateUpdaters = new List<MonoBehaviour>();
        internal static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        static readonly List<Object> destroyQueue = new List<Object>();
        static readonly List<KeyValuePair<Object, double>> timedDestroys = new List<KeyValuePair<Object, double>>();
        internal static bool building;
        internal static bool dirty;
        internal static int fixedSteps;
        internal static int pass;
        internal static Scene activeScene = new Scene("", -1);
        static string pendingScene;
        static double fixedAccumulator;

        public static event Action FixedStep;

        public static bool QuitRequested { get; private set; }

        public static IEnumerable<GameObject> Objects
        {
            get
            {
                List<GameObject> live = new List<GameObject>();
                foreach (GameObject g in objects)
                {
                    if (!g.destroyed && !g.isPrefab)
                    {
                        live.Add(g);
                    }
                }
                return live;
            }
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name))
            {
                sceneOrder.Add(name);
            }
            scenes[name] = build;
        }

        public static GameObject CreatePrefab(string name)
        {
            return new GameObject(name, new Transform(), true);
        }

        public static void Quit()
        {
            QuitRequested = true;
        }

        public static void Reset()
        {
            // As at a scene unload, running behaviours get OnDisable first (static event handlers are dropped).
            foreach (GameObject g in objects.ToArray())
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && mb.running && !g.destroyed)
                    {
                        mb.DoDisable();
                    }
                }
            }
            foreach (GameObject g in objects)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null))
                    {
                        mb.running = false;
                        mb.StopAllCoroutines();
                    }
                }
            }
            objects.Clear();
            updaters.Clear();
            fixedUpdaters.Clear();
            lateUpdaters.Clear();
            pendingStarts.Clear();
            coroutines.Clear();
            destroyQueue.Clear();
            timedDestroys.Clear();
            building = false;
            dirty = false;
            fixedSteps = 0;
            fixedAccumulator = 0;
            pendingScene = null;
            activeScene = new Scene("", -1);
            QuitRequested = false;
            Time.Reset();
        }

        public static void Run(float seconds)
        {
            double elapsed = 0;
            while (elapsed < seconds - Tolerance && !QuitRequested)
            {
                Step();
                elapsed += Time.timeScale > 0f ? FrameStep * Time.timeScale : FrameStep;
            }
        }

        public static void Step()
        {
            Time.BeginFrame();
            RunStarts();
            fixedAccumulator += FrameStep * Time.timeScale;
            while (fixedAccumulator >= Time.fixedDeltaTime - Tolerance)
            {
                fixedAccumulator -= Math.Round(Time.fixedDeltaTime, 6);
                FixedUpdateStep();
            }
            Time.Advance(FrameStep);
            RunStarts();
            int updatePass = ++pass;
            for (int i = 0; i < updaters.Count; i++)
            {
                MonoBehaviour b = updaters[i];
                if (b.running && b.started && b.enabledPass != updatePass)
                {
                    Call(b.updateCall);
                }
            }
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = coroutines[i];
                if (c.done || c.mark >= Time.frameCount)
                {
                    continue;
                }
                if (c.wait == Coroutine.Wait.NextFrame || (c.wait == Coroutine.Wait.Seconds && Time.exactTime >= c.until - Tolerance))
                {
                    c.Resume();
                }
            }
            coroutines.RemoveAll(c => c.done);
            int latePass = ++pass;
            for (int i = 0; i < lateUpdaters.Count; i++)
            {
                MonoBehaviour b = lateUpdaters[i];
                if (b.running && b.started && b.enabledPass != latePass)
                {
                    Call(b.lateUpdateCall);
                }
            }
            ProcessDestroys();
            if (pendingScene != null)
            {
                LoadSceneNow(pendingScene);
            }
        }

        static void FixedUpdateStep()
        {
            fixedSteps++;
            Time.BeginFixedStep();
            int fixedPass = ++pass;
            for (int i = 0; i < fixedUpdaters.Count; i++)
            {
                MonoBehaviour b = fixedUpdaters[i];
                if (b.running && b.started && b.enabledPass != fixedPass)
                {
                    Call(b.fixedUpdateCall);
                }
            }
            if (FixedStep != null)
            {
                Call(FixedStep);
            }
            int count = coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                Coroutine c = coroutines[i];
                if (!c.done && c.wait == Coroutine.Wait.Fixed && c.mark < fixedSteps)
                {
                    c.Resume();
                }
            }
            Time.EndFixedStep();
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour[] batch = pendingStarts.ToArray();
                pendingStarts.Clear();
                foreach (MonoBehaviour b in batch)
                {
                    b.startQueued = false;
                    if (b.running && !b.started && !b.destroyed)
                    {
                        b.DoStart();
                    }
                }
            }
        }

        static void Call(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Report(e);
            }
        }

        internal static void Report(Exception e)
        {
            // Prints only the exception type, its message and at most the first five stack-trace
            // lines to the console, where Unity logs the whole exception.
            Console.WriteLine("Exception: " + e.GetType().FullName + ": " + e.Message);
            string[] lines = (e.StackTrace ?? "").Split('\n');
            for (int i = 0; i < lines.Length && i < 5; i++)
            {
                Console.WriteLine(lines[i].TrimEnd());
            }
        }

        public static void LoadSceneNow(string name)
        {
            Action build;
            if (!scenes.TryGetValue(name, out build))
            {
                Console.WriteLine("no scene builder for " + name);
                return;
            }
            pendingScene = null;
            ProcessDestroys();
            List<GameObject> survivors = new List<GameObject>();
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.isPrefab || !ReferenceEquals(g.transform.parentT, null))
                {
                    continue;
                }
                if (g.keepOnLoad)
                {
                    survivors.AddRange(g.Subtree());
                }
                else
                {
                    destroyQueue.Add(g);
                }
            }
            ProcessDestroys();
            int index = sceneOrder.IndexOf(name);
            activeScene = new Scene(name, index);
            building = true;
            try
            {
                build();
            }
            catch (Exception e)
            {
                Report(e);
            }
            finally
            {
                building = false;
            }
            Console.WriteLine("scene: " + name);
            List<GameObject> active = new List<GameObject>();
            foreach (GameObject g in objects.ToArray())
            {
                if (!g.destroyed && !g.isPrefab && g.activeInHierarchy)
                {
                    active.Add(g);
                }
            }
            Activated(active);
            object[] args = new object[] { index };
            foreach (GameObject g in survivors)
            {
                if (g.destroyed || !g.activeInHierarchy)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && mb.awoken && !mb.destroyed)
                    {
                        mb.Send(mb.Table.onLevelWasLoaded, args);
                    }
                }
            }
        }

        internal static void RequestScene(string name)
        {
            if (!scenes.ContainsKey(name))
            {
                Console.WriteLine("no scene builder for " + name);
                return;
            }
            pendingScene = name;
        }

        internal static void Activated(List<GameObject> list)
        {
            if (building)
            {
                return;
            }
            List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
            foreach (GameObject g in list)
            {
                if (g.isPrefab || g.destroyed)
                {
                    continue;
                }
                foreach (Component c in g.components)
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && !mb.destroyed && !(mb.awoken && mb.running))
                    {
                        behaviours.Add(mb);
                    }
                }
            }
            // Every Awake for the gathered behaviours runs before any OnEnable. In Unity, each
            // script's OnEnable follows its own Awake before the next script is woken.
            foreach (MonoBehaviour mb in behaviours)
            {
                if (!mb.awoken && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.DoAwake();
                }
            }
            foreach (MonoBehaviour mb in behaviours)
            {
                if (mb.awoken && !mb.running && mb.enabledValue && !mb.destroyed && mb.go.activeInHierarchy)
                {
                    mb.DoEnable();
                }
            }
        }

        internal static void Deactivated(List<GameObject> list)
        {
            foreach (GameObject g in list)
            {
                if (g.isPrefab)
                {
                    continue;
                }
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (ReferenceEquals(mb, null))
                    {
                        continue;
                    }
                    mb.StopAllCoroutines();
                    if (mb.running)
                    {
                        mb.DoDisable();
                    }
                }
            }
        }

        internal static IEnumerable<Object> FindLive(Type type, bool first)
        {
            // The first argument is not read: every live match is yielded lazily, in object order,
            // from a snapshot of the object list.
            foreach (GameObject g in objects.ToArray())
            {
                if (g.destroyed || g.isPrefab || !g.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(g))
                {
                    yield return g;
                }
                foreach (Component c in g.components.ToArray())
                {
                    if (!c.destroyed && type.IsInstanceOfType(c))
                    {
                        yield return c;
                    }
                }
            }
        }

        internal static void QueueDestroy(Object obj, float delay)
        {
            if (delay > 0f)
            {
                timedDestroys.Add(new KeyValuePair<Object, double>(obj, Time.exactTime + delay));
            }
            else
            {
                destroyQueue.Add(obj);
            }
        }

        static void ProcessDestroys()
        {
            for (int i = timedDestroys.Count - 1; i >= 0; i--)
            {
                if (Time.exactTime >= timedDestroys[i].Value - Tolerance)
                {
                    destroyQueue.Add(timedDestroys[i].Key);
                    timedDestroys.RemoveAt(i);
                }
            }
            while (destroyQueue.Count > 0)
            {
                Object[] batch = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (Object o in batch)
                {
                    DestroyNow(o);
                }
            }
            if (dirty)
            {
                dirty = false;
                objects.RemoveAll(g => g.destroyed || g.isPrefab);
                updaters.RemoveAll(b => b.destroyed);
                fixedUpdaters.RemoveAll(b => b.destroyed);
                lateUpdaters.RemoveAll(b => b.destroyed);
            }
        }

        static void DestroyNow(Object o)
        {
            if (o.destroyed)
            {
                return;
            }
            GameObject root = o as GameObject;
            if (ReferenceEquals(root, null))
            {
                Component c = o as Component;
                if (ReferenceEquals(c, null))
                {
                    o.destroyed = true;
                    return;
                }
                // Destroying a Transform, or a component on a prefab, is ignored without any
                // message. Unity logs an error for a Transform and asks for the GameObject to be
                // destroyed instead.
                if (c is Transform || ReferenceEquals(c.go, null) || c.go.isPrefab)
                {
                    return;
                }
                MonoBehaviour mb = c as MonoBehaviour;
                if (!ReferenceEquals(mb, null))
                {
                    mb.StopAllCoroutines();
                    if (mb.running)
                    {
                        mb.DoDisable();
                    }
                    if (mb.awoken)
                    {
                        mb.Send(mb.Table.onDestroy, null);
                    }
                }
                c.destroyed = true;
                c.go.components.Remove(c);
                dirty = true;
                return;
            }
            if (root.isPrefab)
            {
                return;
            }
            List<GameObject> all = root.Subtree();
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null))
                    {
                        mb.StopAllCoroutines();
                        if (mb.running)
                        {
                            mb.DoDisable();
                        }
                    }
                }
            }
            foreach (GameObject g in all)
            {
                foreach (Component c in g.components.ToArray())
                {
                    MonoBehaviour mb = c as MonoBehaviour;
                    if (!ReferenceEquals(mb, null) && mb.awoken)
                    {
                        mb.Send(mb.Table.onDestroy, null);
                    }
                }
            }
            foreach (GameObject g in all)
            {
                g.destroyed = true;
                foreach (Component c in g.components)
                {
                    c.destroyed = true;
                }
            }
            Transform parent = root.transform.parentT;
            if (!ReferenceEquals(parent, null))
            {
                parent.children.Remove(root.transform);
                root.transform.parentT = null;
            }
            dirty = true;
        }
    }
}
