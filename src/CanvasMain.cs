using UnityEngine;

/// <summary>
/// Marks the main screen Canvas so tags and notices can be placed in it.
/// </summary>
public class CanvasMain : MonoBehaviour
{
    public static CanvasMain instance;

    void Awake()
    {
        instance = this;
    }
}
