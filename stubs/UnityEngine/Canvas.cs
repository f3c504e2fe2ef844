// Stand-in for UnityEngine.Canvas (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public class Canvas : Behaviour
    {
    }
}
