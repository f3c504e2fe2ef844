/*
 * Pins this UI element over a world point on the open-panel canvas.
 */
using UnityEngine;

public class InteractiveObjectGui : MonoBehaviour {

    public void PositionObject(Vector3 worldPos)
    {
        GameCanvasManager.instance.SetTransformParent(GameCanvasManager.Type.OpenPanel, this.transform);
        RectTransform ScreenCanvasRect = CanvasMain.instance.GetComponent<RectTransform>();
        RectTransform rect = GetComponent<RectTransform>();
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(worldPos);
        // Viewport coordinates run from 0 to 1; scaling by the canvas size and subtracting half
        // gives an offset from the canvas centre, so x 0.75 on a 1920-wide canvas gives 480.
        Vector2 pos = new Vector2(viewportPosition.x * ScreenCanvasRect.sizeDelta.x - (ScreenCanvasRect.sizeDelta.x * 0.5f), viewportPosition.y * ScreenCanvasRect.sizeDelta.y - (ScreenCanvasRect.sizeDelta.y * 0.5f));
        rect.anchoredPosition = pos;
    }
}
