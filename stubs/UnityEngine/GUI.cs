// Stand-in for UnityEngine.GUI, GUIStyle, GUIStyleState and TextAnchor (engine, not rebuilt): see README.md.
namespace UnityEngine
{
    // There is no screen: a label is written to the console.
    public static class GUI
    {
        public static void Label(Rect position, string text, GUIStyle style)
        {
            System.Console.WriteLine(text);
        }
    }

    public class GUIStyle
    {
        public TextAnchor alignment { get; set; }
        public int fontSize { get; set; }
        public GUIStyleState normal { get; set; } = new GUIStyleState();
    }

    public class GUIStyleState
    {
        public Color textColor { get; set; }
    }

    public enum TextAnchor
    {
        UpperLeft = 0
    }
}
