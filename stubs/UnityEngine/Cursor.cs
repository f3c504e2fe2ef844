// Stand-in for UnityEngine.Cursor (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public static class Cursor
    {
        public static bool visible { get; set; } = true;
    }
}
