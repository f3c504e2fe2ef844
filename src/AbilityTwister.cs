/*
 * Spawning ability. A cast plays a sound and spawns a twister at this ability's position plus a
 * facing offset, then hands the twister the hero and two numeric settings.
 */
using UnityEngine;

public class AbilityTwister : Ability {

    public GameObject twisterPrefab;
    public AudioClip fxTwister;
    PlayerHero playerHero;
    

    public override string abilityName
    {
        get
        {
            return "Twister";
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

    /// <summary>
    /// Returns false and does nothing when CanCast fails; otherwise the cooldown starts and the
    /// twister spawns at once.
    /// </summary>
    public override bool CastAbility()
    {
        if (!CanCast)
        {
            return false;
        }
        curCoolDown = coolDown;
        Twister();


        return true;
    }

    void Twister() {
        AudioSourceManager.instance.PlayAudio(fxTwister, AudioSourceManager.MixerType.FX);
        Vector3 vOffset = Vector3.zero;

        // The spawn offset depends on facing: none for North, (12, -12) for East, (0, -24) for
        // South and (-12, -12) for West. At (0, 0) facing South the twister appears at (0, -24),
        // and any other direction keeps the zero offset.
        if (playerHero.FacingDirection == Direction.North) {
            vOffset = Vector3.zero;
        }
        else if (playerHero.FacingDirection == Direction.East) {
            vOffset = new Vector3(12, -12, 0);
        }
        else if (playerHero.FacingDirection == Direction.South) {
            vOffset = new Vector3(0, -24, 0);
        }
        else if (playerHero.FacingDirection == Direction.West) {
            vOffset = new Vector3(-12, -12, 0);
        }

        // Rotation is always identity; facing only changes the position.
        GameObject twister = Instantiate(twisterPrefab, transform.position + vOffset, Quaternion.identity);

        // Passes the caster, a random float from 2 to 4 and a fixed 1.
        twister.GetComponent<TwisterAI>().Initiate(playerHero, Random.Range(2f, 4f), 1);
    }
}
