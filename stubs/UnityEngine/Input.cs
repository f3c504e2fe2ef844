// Stand-in for UnityEngine.Input and KeyCode (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // There is no keyboard here: no key is ever pressed.
    public static class Input
    {
        public static bool GetKeyDown(KeyCode key)
        {
            return false;
        }
    }

    public enum KeyCode
    {
        Space = 32,
        F5 = 286,
        F6 = 287,
        F7 = 288,
        F8 = 289
    }
}
