using UnityEngine;

/// <summary>
/// Shows one of four facing sprites on this object's SpriteRenderer.
/// </summary>
public class SpriteDirection : MonoBehaviour
{
    public Sprite northSprite;
    public Sprite eastSprite;
    public Sprite southSprite;
    public Sprite westSprite;

    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    /// <summary>
    /// Only the four cardinal directions have a sprite; any other direction keeps the current one.
    /// </summary>
    public void SetSprite(Direction direction)
    {
        if (direction == Direction.North)
            spriteRenderer.sprite = northSprite;
        else if (direction == Direction.East)
            spriteRenderer.sprite = eastSprite;
        else if (direction == Direction.South)
            spriteRenderer.sprite = southSprite;
        else if (direction == Direction.West)
            spriteRenderer.sprite = westSprite;
    }
}
