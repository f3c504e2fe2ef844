/*
 * Each panel shows one feed message written by one of the Set methods and counts its own display
 * time down every frame. When the time runs out, or another caller invokes ForceClear, it
 * unregisters from ActivityFeedController and destroys itself. The cleared flag makes that happen
 * only once, even if both paths fire in the same frame. Hero and team names are wrapped in
 * rich-text colour tags chosen from teamColours by Team value.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One line of the activity feed. Heroes and teams are written in their team colour. The panel
/// removes itself from the feed after displayTime, or at once through ForceClear.
/// </summary>
public class ActivityFeedPanel : MonoBehaviour
{
    public Text feedText;
    public Color[] teamColours;
    public float displayTime = 4f;

    /// <summary>
    /// Copied from displayTime in Awake, so changing displayTime later does not affect a panel that
    /// is already counting down.
    /// </summary>
    private float curDisplayTime;
    private bool cleared;

    void Awake()
    {
        curDisplayTime = displayTime;
    }

    void Update()
    {
        curDisplayTime -= Time.deltaTime;

        if (curDisplayTime <= 0f)
        {
            // With the default of 4 seconds, this fires on the first frame where the elapsed time
            // reaches 4.
            ForceClear();
        }
    }

    public void ForceClear()
    {
        if (cleared)
            return;

        cleared = true;
        ActivityFeedController.instance.RemovePanel(gameObject);
        // Destroy only takes effect at the end of the frame, so the cleared flag set above is what
        // blocks a second removal.
        Destroy(gameObject);
    }

    /// <summary>
    /// Also hands the item to the notification queue, which equips it.
    /// </summary>
    public void SetItemPickUpPanel(PlayerHero player, Item item)
    {
        feedText.text = HeroName(player) + " picked up " + item.itemName;
        ItemNotificationController.instance.NewNotification(player, item);
    }

    public void SetPlayerKillPanel(PlayerHero killer, PlayerHero victim)
    {
        feedText.text = HeroName(killer) + " killed " + HeroName(victim);
    }

    public void SetPlayerKilledByDungeon(PlayerHero player, string killerName)
    {
        feedText.text = HeroName(player) + " was killed by " + killerName;
    }

    public void SetNewLeader(Team team)
    {
        feedText.text = TeamName(team) + " take the lead";
    }

    public void SetWitchesEyePickUp(PlayerHero player)
    {
        feedText.text = HeroName(player) + " picked up the Witches Eye";
    }

    public void SetWitchesEyeTick(PlayerHero player)
    {
        feedText.text = HeroName(player) + " scored with the Witches Eye";
    }

    public void SetRaceLap(PlayerHero player)
    {
        feedText.text = HeroName(player) + " completed a lap";
    }

    public void SetCTFtaken(PlayerHero player, Team flagTeam)
    {
        feedText.text = HeroName(player) + " took the " + TeamName(flagTeam) + " flag";
    }

    public void SetCTFreturned(PlayerHero player)
    {
        feedText.text = HeroName(player) + " returned the flag";
    }

    public void SetCTFscored(PlayerHero player, Team flagTeam)
    {
        feedText.text = HeroName(player) + " captured the " + TeamName(flagTeam) + " flag";
    }

    public void SetObeliskCapture(PlayerHero player)
    {
        feedText.text = HeroName(player) + " captured the Obelisk";
    }

    public void SetObeliskTick(Team team)
    {
        feedText.text = TeamName(team) + " scored with the Obelisk";
    }

    private string HeroName(PlayerHero player)
    {
        // Heroes appear under their heroType name, coloured by their team.
        return Coloured(player.heroType.ToString(), player.team);
    }

    private string TeamName(Team team)
    {
        return Coloured(team.ToString(), team);
    }

    private string Coloured(string text, Team team)
    {
        // teamColours needs one entry for every Team value, in enum order. ColorToHex drops the
        // colour's alpha.
        return "<color=#" + ColourHelper.ColorToHex(teamColours[(int)team]) + ">" + text + "</color>";
    }
}
