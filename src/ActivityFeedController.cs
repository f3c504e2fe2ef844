/*
 * Shows a short stack of activity messages. Each public event method asks CreateNewPanel for a new
 * panel instance, which is placed below the existing ones, parented to this object and appended to
 * activeFeedPanels. The method then hands the event data to that panel's ActivityFeedPanel
 * component to fill in. When the list grows past maxPanels, the oldest entries are told to
 * ForceClear. RemovePanel takes a panel out of the list and re-stacks the rest, so list order
 * matches top-to-bottom display order. Other code reaches the feed through the static instance set
 * in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

public class ActivityFeedController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake with no duplicate check, so the last object to wake is the one other code
    /// reaches.
    /// </summary>
    public static ActivityFeedController instance;

    public GameObject feedPanelPrefab;
    public List<GameObject> activeFeedPanels = new List<GameObject>();

    /// <summary>
    /// Checked after each add. Overflow is handled by clearing the oldest panels rather than by
    /// refusing new ones.
    /// </summary>
    public int maxPanels = 3;

    private void Awake()
    {
        instance = this;
    }

    GameObject CreateNewPanel()
    {
        // Each existing panel pushes the new one 13 units down. With two panels already shown, the
        // new one sits at y - 26 relative to this object.
        int offset = activeFeedPanels.Count * -13;
        Vector3 newPos = new Vector3(transform.position.x, transform.position.y + offset, transform.position.z);
        GameObject panel = Instantiate(feedPanelPrefab, newPos, Quaternion.identity);
        // Parenting happens after placement in world space, so the panel keeps the computed
        // position.
        panel.transform.SetParent(transform);
        
        activeFeedPanels.Add(panel);
        // Runs after the add, so the new panel counts toward the limit and the panels cleared are
        // the oldest ones at the front of the list.
        CheckAndClearMaxPanels();
        return panel;
    }

    void CheckAndClearMaxPanels()
    {
        if (activeFeedPanels.Count > maxPanels)
        {
            // With maxPanels 3 and 4 panels listed, removalCount is 1 and only index 0 is cleared.
            int removalCount = activeFeedPanels.Count - maxPanels;
            for (int i = 0; i < removalCount; i++)
            {
                activeFeedPanels[i].GetComponent<ActivityFeedPanel>().ForceClear();
            }
        }
    }

    public void RemovePanel(GameObject panel)
    {
        activeFeedPanels.Remove(panel);
        // Closes the gap left by the removed panel: the remaining panels move to i * -13 from this
        // object.
        RepositionAllPanels();
    }

    void RepositionAllPanels()
    {
        if (activeFeedPanels == null || activeFeedPanels.Count <= 0)
        { return; }

        for (int i = 0; i < activeFeedPanels.Count; i++)
        {
            activeFeedPanels[i].transform.position = new Vector3(transform.position.x, transform.position.y + i * -13, transform.position.z);  
        }
    }



    public void PickUpItem(PlayerHero player, Item item)
    {
        GameObject panel = CreateNewPanel();
        // Every event method below follows this pattern: create and stack a panel, then let
        // ActivityFeedPanel set the content for that event type.
        panel.GetComponent<ActivityFeedPanel>().SetItemPickUpPanel(player, item);
    }

    public void PlayerKill(PlayerHero killer, PlayerHero victim)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetPlayerKillPanel(killer, victim);
    }

    public void PlayerKilledByDungeon(PlayerHero player, string killer)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetPlayerKilledByDungeon(player, killer);
    }

    public void TakenLead(Team team)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetNewLeader(team); 
    }

    public void WitchesEyePickUp(PlayerHero player)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetWitchesEyePickUp(player);
    }

    public void WitchesEyeTick(PlayerHero player)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetWitchesEyeTick(player);
    }

    public void RaceLap(PlayerHero player)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetRaceLap(player);
    }

    public void CTFtaken(PlayerHero player, Team flagTeam)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetCTFtaken(player, flagTeam);
    }

    public void CTFreturn(PlayerHero player)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetCTFreturned(player);
    }

    public void CTFscored(PlayerHero player, Team flagTeam)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetCTFscored(player, flagTeam);
    }

    public void ObeliskCapture(PlayerHero player)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetObeliskCapture(player);
    }

    public void ObeliskTick(Team team)
    {
        GameObject panel = CreateNewPanel();
        panel.GetComponent<ActivityFeedPanel>().SetObeliskTick(team);
    }

}
