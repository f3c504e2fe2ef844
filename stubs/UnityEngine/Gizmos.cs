// Stand-in for UnityEngine.Gizmos (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // Editor scene-view drawing; there is no scene view here, so nothing is drawn.
    public static class Gizmos
    {
        public static Color color { get; set; } = new Color(1f, 1f, 1f, 1f);

        public static void DrawSphere(Vector3 center, float radius)
        {
        }
    }
}
