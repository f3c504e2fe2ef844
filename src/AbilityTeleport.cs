/*
 * Blink ability. It casts a ray along the facing direction against layer 16 only and moves the
 * hero to the farthest hit point, showing a team effect before and after the move. When a dungeon
 * pathing controller exists, only hit points it reports as walkable qualify.
 */
using UnityEngine;
using System.Linq;

public class AbilityTeleport : Ability {


    PlayerHero playerHero;
    public AudioClip fxTeleport;
    public GameObject[] teleportEffects;

    public override string abilityName
    {
        get
        {
            return "Teleport";
        }
    }

    public override string shortDescription
    {
        get
        {
            return "No description set.";
        }
    }

    public override string description
    {
        get
        {
            return "No description set.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour) {
        string hexColor = ColourHelper.ColorToHex((Color32)textColour);

        string builtLongDescription = description + "\n\n<color=#" + hexColor + ">Damage: not set</color>";
        return builtLongDescription;
    }

    public override void Initiate(PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
    }

    public override bool CastAbility()
    {
        if (!CanCast)
        {
            return false;
        }
        curCoolDown = coolDown;
        Teleport();


        return true;
    }

    void Teleport()
    {
        AudioSourceManager.instance.PlayAudio(fxTeleport, AudioSourceManager.MixerType.FX);

        Vector2 spawnPos = playerHero.transform.position;

        // East and West rays start 12 units below the hero, so the landing point lies on that
        // lowered line; a hero at (0, 0) facing East casts from (0, -12).
        if (playerHero.FacingDirection == Direction.East || playerHero.FacingDirection == Direction.West)
        {
            spawnPos.y -= 12;
        }

        Vector3 rot = Vector3.zero;
        int layerMask = 1 << 16;

        // The ray reaches up to 48 units. A cast with no hits still uses the cooldown and plays
        // the sound, but moves nothing.
        RaycastHit2D[] allHits = Physics2D.RaycastAll(spawnPos, DirectionHelper.DirectionToPoint(playerHero.FacingDirection), 48, layerMask);

        if (allHits.Length > 0)
        {
            // Hits are sorted farthest first, so the loop takes the farthest walkable point and
            // falls back to nearer ones. If none are walkable, the hero stays put.
            allHits = allHits.OrderByDescending(obj => obj.distance).ToArray();
            for (int i = 0; i < allHits.Length; i++)
            {
                if (DungeonAstarController.instance != null)
                {
                    if (DungeonAstarController.instance.IsPointWalkable(allHits[i].point))
                    {
                        Instantiate(teleportEffects[playerHero.TeamId], playerHero.transform.position, Quaternion.identity);
                        playerHero.transform.position = allHits[i].point;
                        Instantiate(teleportEffects[playerHero.TeamId], playerHero.transform.position, Quaternion.identity);
                        break;
                    }
                }
                else
                {
                    // Without a controller, the first pass moves the hero to allHits[0], the
                    // farthest hit, and stops.
                    Instantiate(teleportEffects[playerHero.TeamId], playerHero.transform.position, Quaternion.identity);
                    playerHero.transform.position = allHits[0].point;
                    Instantiate(teleportEffects[playerHero.TeamId], playerHero.transform.position, Quaternion.identity);
                    break;
                }

            }
 

        }

    }

}
