// Stand-in for UnityEngine.Light (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    public class Light : Behaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }
}
