// Stand-in for UnityEngine.Object (engine host, not rebuilt): see README.md.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    /// <summary>
    /// Gives objects Unity-style null semantics: a destroyed object equals null and converts to
    /// false. Destroy and lookups go to the host, and Instantiate clones a whole game object tree.
    /// Clone copies the hierarchy first, creating a blank instance of each undestroyed
    /// non-transform component and mapping each object, transform and component to its copy. It
    /// then copies serialized fields pair by pair, so references into the tree point at the copies
    /// while others are kept. Serialized fields are those that are public, marked SerializeField or
    /// declared in engine types, and not readonly or NonSerialized; plain classes are copied to
    /// depth ten.
    /// </summary>
    public class Object
    {
        internal string objectName;
        internal bool destroyed;

        public string name
        {
            get
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.go, null))
                {
                    return c.go.objectName;
                }
                return objectName;
            }
            set
            {
                Component c = this as Component;
                if (c != null && !ReferenceEquals(c.go, null))
                {
                    c.go.objectName = value;
                }
                else
                {
                    objectName = value;
                }
            }
        }

        public static void Destroy(Object obj)
        {
            if (!ReferenceEquals(obj, null))
            {
                EngineHost.QueueDestroy(obj, 0f);
            }
        }

        public static void Destroy(Object obj, float t)
        {
            if (!ReferenceEquals(obj, null))
            {
                EngineHost.QueueDestroy(obj, t);
            }
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject g = target as GameObject;
            if (ReferenceEquals(g, null) && target is Component)
            {
                g = ((Component)target).go;
            }
            if (!ReferenceEquals(g, null))
            {
                // The flag is set on any object, root or child; Unity honours DontDestroyOnLoad
                // only for root objects and warns otherwise.
                g.keepOnLoad = true;
            }
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (Object o in EngineHost.FindLive(type, true))
            {
                return o;
            }
            return null;
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Object o in EngineHost.FindLive(typeof(T), false))
            {
                found.Add((T)o);
            }
            return found.ToArray();
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Clone(original, false, Vector3.zero, Quaternion.identity);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Clone(original, true, position, rotation);
        }

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = ReferenceEquals(a, null);
            bool bNull = ReferenceEquals(b, null);
            if (aNull && bNull)
            {
                return true;
            }
            if (bNull)
            {
                return a.destroyed;
            }
            if (aNull)
            {
                return b.destroyed;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public override bool Equals(object o)
        {
            if (o != null && !(o is Object))
            {
                return false;
            }
            return this == (Object)o;
        }

        public override int GetHashCode()
        {
            return RuntimeHelpers.GetHashCode(this);
        }

        public override string ToString()
        {
            if (destroyed)
            {
                return "null";
            }
            return name + " (" + GetType().FullName + ")";
        }

        static Object Clone(Object original, bool place, Vector3 position, Quaternion rotation)
        {
            if (ReferenceEquals(original, null))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject;
            if (ReferenceEquals(source, null))
            {
                source = ((Component)original).go;
            }
            Dictionary<Object, Object> map = new Dictionary<Object, Object>();
            List<Component> pairs = new List<Component>();
            GameObject copy = CopyTree(source, null, map, pairs);
            for (int i = 0; i < pairs.Count; i += 2)
            {
                CopyFields(pairs[i].GetType(), pairs[i], pairs[i + 1], map, 0);
            }
            copy.objectName = source.objectName + "(Clone)";
            Transform t = copy.transform;
            if (place)
            {
                t.localPos = position;
                t.localRot = rotation;
            }
            else
            {
                t.localPos = source.transform.position;
                t.localRot = source.transform.rotation;
            }
            if (copy.activeSelf)
            {
                EngineHost.Activated(copy.ActiveSubtree());
            }
            return map[original];
        }

        static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
        {
            Transform st = source.transform;
            Transform t = st is RectTransform ? new RectTransform() : new Transform();
            GameObject g = new GameObject(source.objectName, t, false);
            g.tag = source.tag;
            g.layer = source.layer;
            g.activeSelf = source.activeSelf;
            t.localPos = st.localPos;
            t.localRot = st.localRot;
            t.localScl = st.localScl;
            if (st is RectTransform)
            {
                ((RectTransform)t).size = ((RectTransform)st).size;
            }
            if (parent != null)
            {
                t.parentT = parent;
                parent.children.Add(t);
            }
            map[source] = g;
            map[st] = t;
            foreach (Component c in source.components)
            {
                if (c is Transform || c.destroyed)
                {
                    continue;
                }
                Component n = (Component)Activator.CreateInstance(c.GetType(), true);
                n.go = g;
                g.components.Add(n);
                if (c is Behaviour)
                {
                    ((Behaviour)n).enabledValue = ((Behaviour)c).enabledValue;
                }
                map[c] = n;
                pairs.Add(c);
                pairs.Add(n);
            }
            foreach (Transform child in st.children)
            {
                CopyTree(child.go, t, map, pairs);
            }
            return g;
        }

        static readonly Dictionary<Type, FieldInfo[]> fieldCache = new Dictionary<Type, FieldInfo[]>();
        static readonly Assembly engineAssembly = typeof(Object).Assembly;

        static void CopyFields(Type type, object source, object target, Dictionary<Object, Object> map, int depth)
        {
            foreach (FieldInfo f in SerializedFields(type))
            {
                bool engine = f.DeclaringType.Assembly == engineAssembly;
                f.SetValue(target, CopyValue(f.GetValue(source), f.FieldType, map, engine, depth));
            }
        }

        static FieldInfo[] SerializedFields(Type type)
        {
            FieldInfo[] fields;
            if (fieldCache.TryGetValue(type, out fields))
            {
                return fields;
            }
            List<FieldInfo> list = new List<FieldInfo>();
            for (Type k = type; k != null && k != typeof(object) && k != typeof(MonoBehaviour) && k != typeof(Behaviour) && k != typeof(Component) && k != typeof(Object); k = k.BaseType)
            {
                bool engine = k.Assembly == engineAssembly;
                foreach (FieldInfo f in k.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !Serializable(f.FieldType))
                    {
                        continue;
                    }
                    if (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                    {
                        list.Add(f);
                    }
                }
            }
            fields = list.ToArray();
            fieldCache[type] = fields;
            return fields;
        }

        static bool Serializable(Type t)
        {
            if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t))
            {
                return true;
            }
            if (t.IsArray)
            {
                return t.GetArrayRank() == 1 && SerializableElement(t.GetElementType());
            }
            if (IsList(t))
            {
                return SerializableElement(t.GetGenericArguments()[0]);
            }
            if (typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract || t.IsInterface || t == typeof(object))
            {
                return false;
            }
            if (t.Namespace != null && t.Namespace.StartsWith("System"))
            {
                return false;
            }
            return (t.Attributes & TypeAttributes.Serializable) != 0 || (t.IsValueType && t.Assembly == engineAssembly);
        }

        static bool SerializableElement(Type t)
        {
            return !t.IsArray && !IsList(t) && Serializable(t);
        }

        static bool IsList(Type t)
        {
            return t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>);
        }

        static object CopyValue(object value, Type type, Dictionary<Object, Object> map, bool engine, int depth)
        {
            if (value == null)
            {
                if (engine || depth >= 10 || type == typeof(string) || typeof(Object).IsAssignableFrom(type))
                {
                    return null;
                }
                if (type.IsArray)
                {
                    return Array.CreateInstance(type.GetElementType(), 0);
                }
                if (IsList(type))
                {
                    return Activator.CreateInstance(type);
                }
                object fresh = NewPlain(type);
                CopyFields(type, fresh, fresh, map, depth + 1);
                return fresh;
            }
            Object o = value as Object;
            if (!ReferenceEquals(o, null))
            {
                Object mapped;
                return map.TryGetValue(o, out mapped) ? mapped : o;
            }
            if (type.IsValueType || value is string)
            {
                return value;
            }
            if (type.IsArray)
            {
                Array source = (Array)value;
                Type element = type.GetElementType();
                Array copy = Array.CreateInstance(element, source.Length);
                for (int i = 0; i < source.Length; i++)
                {
                    copy.SetValue(CopyValue(source.GetValue(i), element, map, engine, depth), i);
                }
                return copy;
            }
            if (IsList(type))
            {
                Type element = type.GetGenericArguments()[0];
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, element, map, engine, depth));
                }
                return copy;
            }
            if (depth >= 10)
            {
                return null;
            }
            object plain = NewPlain(type);
            CopyFields(type, value, plain, map, depth + 1);
            return plain;
        }

        static object NewPlain(Type type)
        {
            if (type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null)
            {
                return Activator.CreateInstance(type, true);
            }
            return RuntimeHelpers.GetUninitializedObject(type);
        }
    }
}
