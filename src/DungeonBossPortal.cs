using UnityEngine;

/// <summary>
/// Exit of the boss room, shut until the boss dies. A living hero who walks into the open portal
/// leaves the level.
/// </summary>
public class DungeonBossPortal : MonoBehaviour
{
    /// <summary>
    /// The portal's visuals, shown only while it is open.
    /// </summary>
    public GameObject portalObj;

    private bool portalActive;

    void Awake()
    {
        SetPortalActive(false);
    }

    /// <summary>
    /// The trigger is switched with the portal, so a hero already standing on it enters as it
    /// opens.
    /// </summary>
    public void SetPortalActive(bool active)
    {
        portalActive = active;
        portalObj.SetActive(active);
        GetComponent<Collider2D>().enabled = active;
    }

    void OnTriggerEnter2D(Collider2D col)
    {
        if (portalActive && col.tag == "Player")
        {
            PlayerHero playerHero = col.GetComponent<PlayerHero>();
            if (playerHero.alive)
            {
                playerHero.PlayerExit();
            }
        }
    }
}
