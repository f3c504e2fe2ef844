// Stand-in for UnityEngine.LayerMask (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public struct LayerMask
    {
        public int value;

        public static implicit operator int(LayerMask mask)
        {
            return mask.value;
        }
    }
}
