/*
 * Two-stage ability. The first cast spawns a fairy ahead of the hero, with damage and effects.
 * While that fairy still exists, a recast teleports the hero to it, then ends and destroys it.
 * curFairyObj is the shared state that decides which path a cast takes, and FairyComplete clears
 * it. The fairy is handed this ability along with the hero, damage, move amount and effects.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityFairy : Ability {


    PlayerHero playerHero;

    public AudioClip fxFairy;
    public AudioClip fxTeleport;

    public GameObject fairyPrefab;
    /// <summary>
    /// Non-null only while a fairy is active; it decides whether CastAbility spawns a fairy or
    /// teleports.
    /// </summary>
    GameObject curFairyObj;

    public GameObject[] teleportEffects;
    public LayerMask castLayerMask;

    public override string abilityName
    {
        get
        {
            return "Fairy";
        }
    }

    public override string shortDescription
    {
        get
        {
            return "Blast with teleportation";
        }
    }

    public override string description
    {
        get
        {
            return "Fairy damages all in her path. Use again to teleport to her location.";
        }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour) {
        string hexColor = ColourHelper.ColorToHex((Color32)textColour);

        string builtLongDescription = description + "\n\n<color=#" + hexColor + "> Damage: " + Damage(_playerHero.Damage, _abilityLevel) + "</color>";
        return builtLongDescription;
    }

    public override void Initiate(PlayerHero _playerHero, int _abilityLevel)
    {
        playerHero = _playerHero;
        abilityLevel = _abilityLevel;
    }

    public override bool CastAbility()
    {
        // The teleport path skips the CanCast check and does not reset the cooldown.
        if (curFairyObj != null)
        {
            Teleport();
            return true;
        }

        if (!CanCast)
        {
            return false;
        }
        curCoolDown = coolDown;
        Fairy();
        

        return true;
    }

    /// <summary>
    /// Adds a flat 3 per level; for example, hero damage 20 at level 2 gives 26.
    /// </summary>
    int Damage(int playerDamage, int level) {
        return playerDamage + (level * 3);
    }

    void Fairy() {
        AudioSourceManager.instance.PlayAudio(fxFairy, AudioSourceManager.MixerType.FX);

        Vector3 rot = Vector3.zero;
        Vector3 spawnPos = Vector3.zero;
        bool isRayHit = false;

        Vector2 directionPoint = DirectionHelper.DirectionToPoint(playerHero.FacingDirection);

        // If the 12-unit ray along the facing hits something, the fairy spawns at the hero's
        // centre instead of 12 units ahead of this ability's transform. Rotation is chosen by
        // direction either way.
        RaycastHit2D castHit = Physics2D.Raycast(playerHero.characterCenterTransform.position, directionPoint, 12, castLayerMask);
        if (castHit.collider != null)
        {
            isRayHit = true;
            spawnPos = playerHero.characterCenterTransform.position;
        }

        if (playerHero.FacingDirection == Direction.North) {
            if (!isRayHit)
            {
                spawnPos = transform.position + new Vector3(0, 12, 0);
            } 
            rot = new Vector3(0, 0, 0);
        }
        else if (playerHero.FacingDirection == Direction.East) {
            if (!isRayHit)
            {
                spawnPos = transform.position + new Vector3(12, 0, 0);
            }
            rot = new Vector3(0, 0, -90);
        }
        else if (playerHero.FacingDirection == Direction.South) {
            if (!isRayHit)
            {
                spawnPos = transform.position + new Vector3(0, -12, 0);
            }

            rot = new Vector3(0, 0, 180);
        }
        else {
            if (!isRayHit)
            {
                spawnPos = transform.position + new Vector3(-12, 0, 0);
            }

            rot = new Vector3(0, 0, 90);
        }

        int realDamage = Damage(playerHero.Damage, abilityLevel);
        int moveAmt = 3;
        curFairyObj = Instantiate(fairyPrefab, spawnPos, Quaternion.Euler(rot));
        List<AttackEffect> effects = new List<AttackEffect>();
        // Item ability effects come before character attack effects in the array handed to the
        // fairy.
        effects.AddRange(playerHero.GetItemAbilityEffects());
        effects.AddRange(playerHero.GetCharacterAttackEffects());
        curFairyObj.GetComponent<FairyAI>().InitFairy(playerHero, realDamage, moveAmt, this, effects.ToArray());
    }

    void Teleport() {
        AudioSourceManager.instance.PlayAudio(fxTeleport, AudioSourceManager.MixerType.FX);
        playerHero.gameCharacterAudio.PlayPlayerAbilityAudio(GameCharacterAudio.Clip.Ability5, HeroType.Albert);
        // teleportEffects is indexed by the team's integer value, so it needs one entry per team.
        // Both effects are placed from this ability's transform, not the hero's.
        Instantiate(teleportEffects[((int)playerHero.team)], transform.position + new Vector3(0, -6, 0), Quaternion.identity);
        playerHero.transform.position = curFairyObj.transform.position;
        Instantiate(teleportEffects[((int)playerHero.team)], transform.position + new Vector3(0, -6, 0), Quaternion.identity);

        // The fairy is told the teleport has ended, then destroyed. FairyComplete then clears the
        // reference, so the next cast spawns a new fairy.
        curFairyObj.GetComponent<FairyAI>().EndFairyTeleport();
        Destroy(curFairyObj);
        FairyComplete();
    }

    public void FairyComplete() {
        curFairyObj = null;
    }

}
