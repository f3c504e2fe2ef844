using UnityEngine;

/// <summary>
/// Depth-sorts a sprite by its height on screen: the lower the sprite, the further in front it is
/// drawn. layerMod shifts it forwards or back from that order, e.g. an arm drawn over its body.
/// </summary>
public class DynamicSprite : MonoBehaviour
{
    public int layerMod;

    private SpriteRenderer spriteRenderer;

    void Awake()
    {
        spriteRenderer = GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        UpdateSortingOrder();
    }

    public void SetLayerMod(int _layerMod)
    {
        layerMod = _layerMod;
        UpdateSortingOrder();
    }

    private void UpdateSortingOrder()
    {
        // One order step per world unit, so a sprite at y 100 with layerMod 1 gets -99.
        spriteRenderer.sortingOrder = -Mathf.RoundToInt(transform.position.y) + layerMod;
    }
}
