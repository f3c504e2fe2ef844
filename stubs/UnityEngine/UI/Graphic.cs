// Stand-in for UnityEngine.UI.Graphic and MaskableGraphic (engine, not rebuilt): see README.md.
namespace UnityEngine.UI
{
    public class Graphic : MonoBehaviour
    {
        public Color color { get; set; } = new Color(1f, 1f, 1f, 1f);
    }

    public class MaskableGraphic : Graphic
    {
    }
}
