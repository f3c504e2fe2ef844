// Stand-in for UnityEngine.Assertions.Assert (engine, not rebuilt): see README.md.
namespace UnityEngine.Assertions
{
    // The namespace is imported by the game but no assertion is called.
    public static class Assert
    {
    }
}
