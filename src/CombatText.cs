using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A floating number or word shown over a world position. It rises, fades and then destroys
/// itself.
/// </summary>
public class CombatText : MonoBehaviour
{
    public float lifeTime = 1f;
    /// <summary>
    /// World units per second that the text rises.
    /// </summary>
    public float riseSpeed = 16f;

    private Text text;
    private RectTransform canvasRect;
    private RectTransform rect;
    private Vector3 worldPos;
    private Color colour;
    private float curLifeTime;

    public void Initiate(string message, Color _colour, int size, Vector3 _worldPos, Canvas mainCanvas)
    {
        text = GetComponent<Text>();
        text.text = message;
        text.fontSize = size;
        colour = _colour;
        text.color = colour;

        worldPos = _worldPos;
        curLifeTime = lifeTime;

        transform.SetParent(mainCanvas.transform, false);
        canvasRect = mainCanvas.GetComponent<RectTransform>();
        rect = GetComponent<RectTransform>();
        PositionText();
    }

    void Update()
    {
        curLifeTime -= Time.deltaTime;

        if (curLifeTime <= 0f)
        {
            Destroy(gameObject);
            return;
        }

        worldPos.y += riseSpeed * Time.deltaTime;
        PositionText();

        Color fadeColour = colour;
        fadeColour.a = colour.a * (curLifeTime / lifeTime);
        text.color = fadeColour;
    }

    private void PositionText()
    {
        // Viewport 0..1 becomes an offset from the canvas centre, as for the player tags.
        Vector2 viewportPosition = Camera.main.WorldToViewportPoint(worldPos);
        rect.anchoredPosition = new Vector2(
            viewportPosition.x * canvasRect.sizeDelta.x - canvasRect.sizeDelta.x * 0.5f,
            viewportPosition.y * canvasRect.sizeDelta.y - canvasRect.sizeDelta.y * 0.5f);
    }
}
