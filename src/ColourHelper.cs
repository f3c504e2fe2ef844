using UnityEngine;

public static class ColourHelper
{
    /// <summary>
    /// Six hex digits, RRGGBB, without '#' and without alpha, for rich text such as
    /// "&lt;color=#" + hex + "&gt;".
    /// </summary>
    public static string ColorToHex(Color32 colour)
    {
        return colour.r.ToString("X2") + colour.g.ToString("X2") + colour.b.ToString("X2");
    }
}
