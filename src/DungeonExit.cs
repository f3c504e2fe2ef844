using UnityEngine;

/// <summary>
/// The level's exit (dungeonExitObj). A hero who uses it with A leaves the level.
/// </summary>
public class DungeonExit : InteractiveObject
{
    public override void Interact(PlayerHero playerHero)
    {
        // The hero is hidden on the way out, so it loses the prompt first.
        OnPlayerExit(playerHero);
        playerHero.PlayerExit();
    }
}
