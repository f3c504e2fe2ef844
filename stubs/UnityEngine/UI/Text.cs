// Stand-in for UnityEngine.UI.Text (engine, not rebuilt): see README.md.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public string text { get; set; } = "";
        public int fontSize { get; set; } = 14;
    }
}
