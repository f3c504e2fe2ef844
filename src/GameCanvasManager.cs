using UnityEngine;

/// <summary>
/// Holds the canvas containers that world-following UI is parented to, so each kind draws in its
/// own layer of the canvas.
/// </summary>
public class GameCanvasManager : MonoBehaviour
{
    public static GameCanvasManager instance;

    public enum Type { PlayerTag, OpenPanel }

    public Transform playerTagParent;
    public Transform openPanelParent;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Keeps the object's local layout, so its RectTransform values stay relative to the new
    /// parent.
    /// </summary>
    public void SetTransformParent(Type type, Transform target)
    {
        switch (type)
        {
            case Type.PlayerTag:
                target.SetParent(playerTagParent, false);
                break;
            case Type.OpenPanel:
                target.SetParent(openPanelParent, false);
                break;
        }
    }
}
