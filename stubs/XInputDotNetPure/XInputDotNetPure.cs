// Stand-in for the XInputDotNetPure gamepad library (outside add-on, not rebuilt): see README.md.
namespace XInputDotNetPure
{
    /// <summary>
    /// The game only imports this namespace and calls nothing in it; this type makes it exist.
    /// </summary>
    public static class NamespacePlaceholder
    {
    }
}
