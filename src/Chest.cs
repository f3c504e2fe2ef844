using UnityEngine;

/// <summary>
/// A chest a hero opens with A. It drops loot, or releases the quest object it was set up with.
/// An opened chest stays in place but no longer offers the prompt.
/// </summary>
public class Chest : InteractiveObject
{
    public SpriteRenderer spriteRenderer;
    public Sprite openSprite;

    private GameObject questObj;
    private bool opened;

    /// <summary>
    /// The quest object is hidden until the chest is opened.
    /// </summary>
    public void SetUpQuestChest(GameObject _questObj)
    {
        questObj = _questObj;
        questObj.SetActive(false);
    }

    public override void Interact(PlayerHero playerHero)
    {
        if (opened)
        {
            return;
        }
        opened = true;
        spriteRenderer.sprite = openSprite;

        // The position is read now, after the dungeon root has been moved into place.
        if (questObj != null)
        {
            questObj.transform.position = transform.position;
            questObj.SetActive(true);
        }
        else
        {
            ItemDropController.instance.ChestDrop(transform.position, playerHero.DropRateIncrease);
        }

        // Every hero in range loses the prompt.
        PlayerHero[] playerHeroes = PlayerSpawnController.instance.currentPlayerHeroes;
        for (int i = 0; i < playerHeroes.Length; i++)
        {
            if (playerHeroes[i] != null)
            {
                OnPlayerExit(playerHeroes[i]);
            }
        }
    }

    public override void OnTriggerEnter2D(Collider2D col)
    {
        if (!opened)
        {
            base.OnTriggerEnter2D(col);
        }
    }
}
