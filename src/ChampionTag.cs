/*
 * Keeps a UI tag above one character, moving it each frame to the character's on-screen position
 * and sizing its health bar to the character's health. Initiate has to run first: it stores the
 * character, moves the tag under the player-tag canvas parent and caches the canvas and tag rects
 * that PositionUpdate reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChampionTag : MonoBehaviour
{
    GameCharacter gameCharacter;
    public RectTransform healthBarRectT;

    RectTransform canvasRect;
    RectTransform rect;

    public Vector3 tagOffset = new Vector3(0, 28, 0);
    public float debugMaxHealth;
    public float debugHealth;

    public void Initiate(GameCharacter _gameCharacter)
    {
        gameCharacter = _gameCharacter;

        GameCanvasManager.instance.SetTransformParent(GameCanvasManager.Type.PlayerTag, this.transform);
        canvasRect = CanvasMain.instance.GetComponent<RectTransform>();
        rect = GetComponent<RectTransform>();
    }

    void Update()
    {
        PositionUpdate();
        UpdateHealthBar();
    }

    public void UpdateHealthBar()
    {
        if (gameCharacter == null)
            return;

        float health = gameCharacter.Health;
        float maxHealth = gameCharacter.MaxHealth;
        debugMaxHealth = maxHealth;
        debugHealth = health;
        // The full bar is 44 units wide and scales with the health fraction, e.g. 25 of 100 health
        // gives 44 * 0.25 = 11, with the height kept.
        healthBarRectT.sizeDelta = new Vector2(44 * (health / maxHealth), healthBarRectT.rect.height);
    }

    void PositionUpdate()
    {
        if (gameCharacter != null)
        {
            // The offset is added in world space, before projection, so the tag sits above the
            // character's pivot.
            Vector2 viewportPosition = (Vector2)Camera.main.WorldToViewportPoint(gameCharacter.transform.position + tagOffset);

            // Maps viewport 0..1 to an offset from the canvas centre, e.g. an 800-wide canvas with
            // viewport x 0.75 gives 600 - 400 = 200.
            Vector2 worldObject_ScreenPosition = new Vector2(
            ((viewportPosition.x * canvasRect.sizeDelta.x) - (canvasRect.sizeDelta.x * 0.5f)),
            ((viewportPosition.y * canvasRect.sizeDelta.y) - (canvasRect.sizeDelta.y * 0.5f)));
            rect.anchoredPosition = worldObject_ScreenPosition;
        }
    }
}
