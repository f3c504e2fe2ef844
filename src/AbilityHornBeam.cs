/*
 * Ally-making ability. A cast plays a sound and spawns a beam object above the hero, initialised
 * with a friend cap and duration taken from the level and parented to the hero.
 */
using UnityEngine;

public class AbilityHornBeam : Ability {

    public override string abilityName
    {
        get
        {
            return "Hornbeam";
        }
    }

    public override string shortDescription
    {
        get
        {
            return "Befriend nearby minions";
        }
    }

    public override string description
    {
        get
        {
            return "Befriend minions. Gain their XP if they die.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour) {
        string hexColor = ColourHelper.ColorToHex((Color32)textColour);

        string builtLongDescription = description + "\n\n<color=#" + hexColor + ">Max Friends: " + FriendCount(_abilityLevel) + "\nDuration: " + Duration(_abilityLevel) + "</color>";
        return builtLongDescription;
    }
    PlayerHero playerHero;
    public AudioClip fxHornBeam;
    public GameObject hornBeamAttackPrefab;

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
        // The cooldown starts before the beam spawns. A failed CanCast check returns false and
        // does nothing else.
        curCoolDown = coolDown;
        HornBeam();
        return true;
    }

    /// <summary>
    /// Duration is 4 per level and the friend cap is 2 plus the level, so level 3 gives 12 and 5,
    /// and level 0 gives 0 and 2.
    /// </summary>
    int Duration(int level) {
        return level * 4;
    }
    int FriendCount(int level) {
        return 2 + level;
    }

    void HornBeam() {
        AudioSourceManager.instance.PlayAudio(fxHornBeam, AudioSourceManager.MixerType.FX);
        float laststingTime = Duration(abilityLevel);
        // Spawned 10 units above the hero, then parented to it after initialisation, so it keeps
        // that offset as the hero moves.
        GameObject hornBeam = Instantiate(hornBeamAttackPrefab, playerHero.transform.position + new Vector3(0, 10, 0), Quaternion.identity);
        hornBeam.GetComponent<HornBeamAttack>().InitHornBeam(playerHero, FriendCount(abilityLevel), laststingTime);
        hornBeam.transform.parent = playerHero.transform;
    }

}
