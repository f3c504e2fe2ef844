// Stand-in for UnityEngine.Component and UnityEngine.Behaviour (engine host, not rebuilt): see README.md.
namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject go;

        public GameObject gameObject { get { return go; } }

        public Transform transform { get { return ReferenceEquals(go, null) ? null : go.transform; } }

        public string tag { get { return go.tag; } set { go.tag = value; } }

        public T GetComponent<T>() { return go.GetComponent<T>(); }

        public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }

        public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
    }

    public class Behaviour : Component
    {
        internal bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value)
                {
                    return;
                }
                enabledValue = value;
                MonoBehaviour mb = this as MonoBehaviour;
                if (mb == null || !mb.awoken || destroyed || !go.activeInHierarchy)
                {
                    return;
                }
                if (value)
                {
                    mb.DoEnable();
                }
                else
                {
                    mb.DoDisable();
                }
            }
        }
    }
}
