// Stand-in for UnityEngine.GameObject (engine host, not rebuilt): see README.md.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// Registers every non-prefab game object with the host and keeps its transform as the first
    /// component, replacing it in place when a RectTransform is added. Active state and child
    /// lookups walk the transform tree. SetActive collects the subtree whose activity really
    /// changes, before or after the flip, and passes it to the host for enable or disable handling.
    /// </summary>
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool isPrefab;
        internal bool keepOnLoad;
        Transform t;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, new Transform(), false)
        {
        }

        internal GameObject(string name, Transform transform, bool prefab)
        {
            objectName = name;
            t = transform;
            t.go = this;
            components.Add(t);
            isPrefab = prefab;
            if (!prefab)
            {
                EngineHost.objects.Add(this);
            }
        }

        public Transform transform { get { return t; } }

        public GameObject gameObject { get { return this; } }

        public string tag { get; set; } = "Untagged";

        public int layer { get; set; }

        public bool activeSelf { get; internal set; } = true;

        public bool activeInHierarchy
        {
            get
            {
                for (Transform p = t; !ReferenceEquals(p, null); p = p.parentT)
                {
                    if (!p.go.activeSelf)
                    {
                        return false;
                    }
                }
                return true;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelf == value)
            {
                return;
            }
            bool was = activeInHierarchy;
            List<GameObject> affected = was ? ActiveSubtree() : null;
            activeSelf = value;
            if (was)
            {
                EngineHost.Deactivated(affected);
            }
            else if (activeInHierarchy)
            {
                EngineHost.Activated(ActiveSubtree());
            }
        }

        internal List<GameObject> ActiveSubtree()
        {
            List<GameObject> list = new List<GameObject>();
            Add(t, list, true);
            return list;
        }

        internal List<GameObject> Subtree()
        {
            List<GameObject> list = new List<GameObject>();
            Add(t, list, false);
            return list;
        }

        static void Add(Transform node, List<GameObject> list, bool activeOnly)
        {
            list.Add(node.go);
            foreach (Transform child in node.children)
            {
                if (!activeOnly || child.go.activeSelf)
                {
                    Add(child, list, activeOnly);
                }
            }
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T && !c.destroyed)
                {
                    return (T)(object)c;
                }
            }
            return default(T);
        }

        public T GetComponentInChildren<T>()
        {
            if (!activeInHierarchy)
            {
                return default(T);
            }
            return FindInChildren<T>(this);
        }

        static T FindInChildren<T>(GameObject g)
        {
            T found = g.GetComponent<T>();
            if (found != null)
            {
                return found;
            }
            foreach (Transform child in g.t.children)
            {
                if (child.go.activeSelf)
                {
                    found = FindInChildren<T>(child.go);
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default(T);
        }

        public T[] GetComponentsInChildren<T>()
        {
            List<T> found = new List<T>();
            if (activeInHierarchy)
            {
                foreach (GameObject g in ActiveSubtree())
                {
                    foreach (Component c in g.components)
                    {
                        if (c is T && !c.destroyed)
                        {
                            found.Add((T)(object)c);
                        }
                    }
                }
            }
            return found.ToArray();
        }

        public T AddComponent<T>() where T : Component
        {
            if (typeof(T) == typeof(RectTransform))
            {
                return (T)(Component)UseRectTransform();
            }
            T c = (T)Activator.CreateInstance(typeof(T), true);
            c.go = this;
            components.Add(c);
            if (c is MonoBehaviour && activeInHierarchy)
            {
                EngineHost.Activated(new List<GameObject> { this });
            }
            return c;
        }

        RectTransform UseRectTransform()
        {
            RectTransform rt = t as RectTransform;
            if (rt != null)
            {
                return rt;
            }
            rt = new RectTransform();
            rt.go = this;
            rt.localPos = t.localPos;
            rt.localRot = t.localRot;
            rt.localScl = t.localScl;
            rt.parentT = t.parentT;
            if (!ReferenceEquals(t.parentT, null))
            {
                t.parentT.children[t.parentT.children.IndexOf(t)] = rt;
            }
            foreach (Transform child in t.children)
            {
                child.parentT = rt;
                rt.children.Add(child);
            }
            t.destroyed = true;
            components[0] = rt;
            t = rt;
            return rt;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (GameObject g in EngineHost.objects)
            {
                // Any tag string is matched, even one never defined, which gives an empty result;
                // Unity throws for an undefined tag.
                if (!g.destroyed && !g.isPrefab && g.tag == tag && g.activeInHierarchy)
                {
                    found.Add(g);
                }
            }
            return found.ToArray();
        }
    }
}
