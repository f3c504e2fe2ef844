using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Base of props a hero uses with the A button. A hero walking into the trigger gets this object
/// set on its PlayerController and sees the prompt; leaving hands the hero to another object in
/// whose range it still stands, or clears it.
/// </summary>
public abstract class InteractiveObject : MonoBehaviour
{
    /// <summary>
    /// Prompt shown while a hero is in range; needs an InteractiveObjectGui.
    /// </summary>
    public GameObject interactGuiPrefab;
    public Vector3 guiOffset = new Vector3(0, 24, 0);

    private GameObject guiObj;
    private List<PlayerHero> playersInRange = new List<PlayerHero>();

    public abstract void Interact(PlayerHero playerHero);

    public virtual void OnPlayerExit(PlayerHero playerHero)
    {
        PlayerController controller = playerHero.GetComponent<PlayerController>();
        playersInRange.Remove(playerHero);

        if (controller.interactiveObj == this)
        {
            // Another object whose range still holds the hero takes over.
            controller.SetInteractiveObject(null);
            foreach (InteractiveObject other in FindObjectsOfType<InteractiveObject>())
            {
                if (other.playersInRange.Contains(playerHero))
                    controller.SetInteractiveObject(other);
            }
        }

        if (playersInRange.Count == 0 && guiObj != null)
            Destroy(guiObj);
    }

    public virtual void OnTriggerEnter2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            PlayerHero playerHero = col.GetComponent<PlayerHero>();
            if (!playersInRange.Contains(playerHero))
                playersInRange.Add(playerHero);

            playerHero.GetComponent<PlayerController>().SetInteractiveObject(this);

            if (guiObj == null)
            {
                guiObj = Instantiate(interactGuiPrefab, Vector3.zero, Quaternion.identity);
                guiObj.GetComponent<InteractiveObjectGui>().PositionObject(transform.position + guiOffset);
            }
        }
    }

    public virtual void OnTriggerExit2D(Collider2D col)
    {
        if (col.tag == "Player")
        {
            OnPlayerExit(col.GetComponent<PlayerHero>());
        }
    }
}
