// Stand-in for UnityEngine.Bounds (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public struct Bounds
    {
        public Vector3 center;
        public Vector3 size;
    }
}
