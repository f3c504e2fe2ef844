// Stand-in for UnityEngine.MonoBehaviour, coroutines and yield instructions (engine host, not rebuilt): see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    /// <summary>
    /// Runs coroutines as enumerators stepped by Resume. Each yield records what the routine waits
    /// for (the next frame, a time, a fixed step, or another coroutine) and the frame or step at
    /// which it yielded, so the host can check these before it resumes the routine again. A yielded
    /// enumerator is started as its own coroutine, and a waited-on coroutine that finishes resumes
    /// its waiter at once. MonoBehaviour looks up message methods by reflection, once per type, and
    /// on Awake binds Update, FixedUpdate and LateUpdate to delegates registered with the host.
    /// Start is queued on the first enable, and exceptions are reported rather than thrown.
    /// </summary>
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public sealed class WaitForFixedUpdate : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal enum Wait { NextFrame, Seconds, Fixed, Nested }

        internal readonly MonoBehaviour owner;
        readonly IEnumerator routine;
        internal bool done;
        internal Wait wait;
        internal int mark;
        internal double until;
        Coroutine waitingOn;
        Coroutine waiter;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            this.owner = owner;
            this.routine = routine;
        }

        internal void Resume()
        {
            object yielded;
            try
            {
                if (!routine.MoveNext())
                {
                    Finish();
                    return;
                }
                yielded = routine.Current;
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
                Stop();
                return;
            }
            if (done)
            {
                return;
            }
            waitingOn = null;
            mark = Time.frameCount;
            if (yielded is WaitForSeconds)
            {
                wait = Wait.Seconds;
                until = Time.exactTime + ((WaitForSeconds)yielded).seconds;
            }
            else if (yielded is WaitForFixedUpdate)
            {
                wait = Wait.Fixed;
                mark = EngineHost.fixedSteps;
            }
            else if (yielded is Coroutine)
            {
                WaitFor((Coroutine)yielded);
            }
            else if (yielded is IEnumerator)
            {
                WaitFor(owner.StartCoroutine((IEnumerator)yielded));
            }
            else
            {
                wait = Wait.NextFrame;
            }
        }

        void WaitFor(Coroutine other)
        {
            if (other == null || other.done)
            {
                wait = Wait.NextFrame;
                return;
            }
            wait = Wait.Nested;
            waitingOn = other;
            other.waiter = this;
        }

        void Finish()
        {
            Stop();
            if (waiter != null && !waiter.done && waiter.waitingOn == this)
            {
                waiter.Resume();
            }
        }

        internal void Stop()
        {
            done = true;
            owner.coroutines.Remove(this);
        }
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool running;
        internal bool started;
        internal bool startQueued;
        internal int enabledPass = -1;
        internal Action updateCall;
        internal Action fixedUpdateCall;
        internal Action lateUpdateCall;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();
        Messages messages;

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (ReferenceEquals(go, null) || destroyed || !go.activeInHierarchy)
            {
                Console.WriteLine("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
                return null;
            }
            Coroutine c = new Coroutine(this, routine);
            coroutines.Add(c);
            EngineHost.coroutines.Add(c);
            c.Resume();
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null && routine.owner == this && !routine.done)
            {
                routine.Stop();
            }
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray())
            {
                c.Stop();
            }
        }

        internal Messages Table
        {
            get
            {
                if (messages == null)
                {
                    messages = Messages.For(GetType());
                }
                return messages;
            }
        }

        internal void DoAwake()
        {
            awoken = true;
            Messages m = Table;
            if (m.update != null)
            {
                updateCall = (Action)m.update.CreateDelegate(typeof(Action), this);
                EngineHost.updaters.Add(this);
            }
            if (m.fixedUpdate != null)
            {
                fixedUpdateCall = (Action)m.fixedUpdate.CreateDelegate(typeof(Action), this);
                EngineHost.fixedUpdaters.Add(this);
            }
            if (m.lateUpdate != null)
            {
                lateUpdateCall = (Action)m.lateUpdate.CreateDelegate(typeof(Action), this);
                EngineHost.lateUpdaters.Add(this);
            }
            Send(m.awake, null);
        }

        internal void DoEnable()
        {
            running = true;
            enabledPass = EngineHost.pass;
            if (!started && !startQueued)
            {
                startQueued = true;
                EngineHost.pendingStarts.Add(this);
            }
            Send(Table.onEnable, null);
        }

        internal void DoDisable()
        {
            running = false;
            Send(Table.onDisable, null);
        }

        internal void DoStart()
        {
            started = true;
            Send(Table.start, null);
        }

        internal void Dispatch(string method, Type parameter, object arg)
        {
            Send(Messages.Find(GetType(), method, parameter), new object[] { arg });
        }

        internal void Send(MethodInfo method, object[] args)
        {
            if (method == null)
            {
                return;
            }
            try
            {
                method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
            catch (Exception e)
            {
                EngineHost.Report(e);
            }
        }

        internal sealed class Messages
        {
            internal MethodInfo awake, onEnable, start, update, fixedUpdate, lateUpdate, onDisable, onDestroy, onLevelWasLoaded;

            static readonly Dictionary<Type, Messages> cache = new Dictionary<Type, Messages>();
            static readonly Dictionary<Tuple<Type, string, Type>, MethodInfo> extra = new Dictionary<Tuple<Type, string, Type>, MethodInfo>();

            internal static MethodInfo Find(Type type, string name, Type parameter)
            {
                Tuple<Type, string, Type> key = Tuple.Create(type, name, parameter);
                MethodInfo m;
                if (!extra.TryGetValue(key, out m))
                {
                    m = Find(type, name, new Type[] { parameter });
                    extra[key] = m;
                }
                return m;
            }

            internal static Messages For(Type type)
            {
                Messages m;
                if (!cache.TryGetValue(type, out m))
                {
                    m = new Messages();
                    m.awake = Find(type, "Awake", Type.EmptyTypes);
                    m.onEnable = Find(type, "OnEnable", Type.EmptyTypes);
                    m.start = Find(type, "Start", Type.EmptyTypes);
                    m.update = Find(type, "Update", Type.EmptyTypes);
                    m.fixedUpdate = Find(type, "FixedUpdate", Type.EmptyTypes);
                    m.lateUpdate = Find(type, "LateUpdate", Type.EmptyTypes);
                    m.onDisable = Find(type, "OnDisable", Type.EmptyTypes);
                    m.onDestroy = Find(type, "OnDestroy", Type.EmptyTypes);
                    m.onLevelWasLoaded = Find(type, "OnLevelWasLoaded", new Type[] { typeof(int) });
                    cache[type] = m;
                }
                return m;
            }

            internal static MethodInfo Find(Type type, string name, Type[] parameters)
            {
                for (Type k = type; k != null && k != typeof(MonoBehaviour); k = k.BaseType)
                {
                    MethodInfo method = k.GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly, null, parameters, null);
                    if (method != null)
                    {
                        return method;
                    }
                }
                return null;
            }
        }
    }
}
