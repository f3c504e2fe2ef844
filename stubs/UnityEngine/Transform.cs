// Stand-in for UnityEngine.Transform (engine host, not rebuilt): see README.md.
using System.Collections;
namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        public Vector3 position { get; set; }
        public Vector3 localPosition { get; set; }
        public Quaternion rotation { get; set; }
        public Quaternion localRotation { get; set; }
        public Vector3 eulerAngles { get; set; }
        public Vector3 localEulerAngles { get; set; }
        public Vector3 localScale { get; set; }
        public Vector3 up { get; set; }
        public Vector3 right { get; }
        public Transform parent { get; set; }
        public int childCount { get { return 0; } }
        public void SetParent(Transform parent) { }
        public void SetParent(Transform parent, bool worldPositionStays) { }
        public Transform GetChild(int index) { return null; }
        public Transform Find(string name) { return null; }
        public void Translate(Vector3 translation) { }
        public IEnumerator GetEnumerator() { yield break; }
    }

    public class RectTransform : Transform { }
}
