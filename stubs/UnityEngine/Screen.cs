// Stand-in for UnityEngine.Screen (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // There is no window: the size is the resolution the host renders for, settable by the host.
    public static class Screen
    {
        public static int width { get; set; } = 1920;
        public static int height { get; set; } = 1080;
    }
}
