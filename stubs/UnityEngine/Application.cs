// Stand-in for UnityEngine.Application and RuntimePlatform (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public static class Application
    {
        public static bool isEditor { get { return false; } }

        public static bool runInBackground { get; set; }

        public static RuntimePlatform platform
        {
            get
            {
                if (System.OperatingSystem.IsWindows())
                {
                    return RuntimePlatform.WindowsPlayer;
                }
                if (System.OperatingSystem.IsMacOS())
                {
                    return RuntimePlatform.OSXPlayer;
                }
                return RuntimePlatform.LinuxPlayer;
            }
        }

        public static void Quit()
        {
            // Only raises the flag that stops EngineHost.Run, where a Unity player would close.
            EngineHost.Quit();
        }
    }

    public enum RuntimePlatform
    {
        OSXPlayer = 1,
        WindowsPlayer = 2,
        LinuxPlayer = 13,
        MetroPlayerX86 = 18,
        MetroPlayerX64 = 19,
        MetroPlayerARM = 20
    }
}
