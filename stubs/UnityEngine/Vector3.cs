// Stand-in for UnityEngine.Vector3 (engine host, not rebuilt): see README.md. SKELETON: the math helper fills this in.
namespace UnityEngine
{
    public struct Vector3 { public float x, y, z; public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; } }
    public struct Quaternion { public float x, y, z, w; }
}
