using UnityEngine;

/// <summary>
/// A prop that attacks break. It drops loot, or releases the quest object it was set up with.
/// </summary>
public class Breakable : MonoBehaviour
{
    public enum BreakableType
    {
        Barrel,
        Crate
    }

    public SpriteRenderer spriteRenderer;
    /// <summary>
    /// One sprite per BreakableType value.
    /// </summary>
    public Sprite[] breakableSprites;

    private GameObject questObj;
    private bool broken;

    public void SetBreakbleType(BreakableType breakableType)
    {
        spriteRenderer.sprite = breakableSprites[(int)breakableType];
    }

    /// <summary>
    /// The quest object is hidden until the breakable is destroyed.
    /// </summary>
    public void SetUpQuestBreakable(GameObject _questObj)
    {
        questObj = _questObj;
        questObj.SetActive(false);
    }

    /// <summary>
    /// Only the first call breaks it; a later hit on a broken one does nothing.
    /// </summary>
    public void DestroyBreakable(int dropRateIncrease)
    {
        if (broken)
        {
            return;
        }
        broken = true;

        if (questObj != null)
        {
            questObj.transform.position = transform.position;
            questObj.SetActive(true);
        }
        else
        {
            ItemDropController.instance.BreakableDrop(transform.position, dropRateIncrease);
        }

        Destroy(gameObject);
    }
}
