// Stand-in for UnityEngine.UI.Image and RawImage (engine, not rebuilt): see README.md.
namespace UnityEngine.UI
{
    public class Image : MaskableGraphic
    {
        public Sprite sprite { get; set; }
        public float fillAmount { get; set; } = 1f;
    }

    public class RawImage : MaskableGraphic
    {
    }
}
