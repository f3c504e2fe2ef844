using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Helga hurls her axe in the facing direction. It flies as a projectile and hits the first enemy
/// in its path.
/// </summary>
public class AbilityThrow : Ability
{
    private PlayerHero playerHero;

    public GameObject throwAttackPrefab;

    public override string abilityName
    {
        get { return "Throw"; }
    }

    public override string shortDescription
    {
        get { return "Hurl an axe"; }
    }

    public override string description
    {
        get { return "Hurl an axe that strikes the first enemy in its path."; }
    }

    public override string LongDescription(int _abilityLevel, PlayerHero _playerHero, Color textColour)
    {
        string hexText = ColourHelper.ColorToHex(textColour);
        return description + "\n\n<color=#" + hexText + ">Damage: " + Damage(_playerHero.Damage, _abilityLevel) + "</color>";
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
        Throw();
        return true;
    }

    private int Damage(int playerDamage, int level)
    {
        // Hero damage plus 2 per level, e.g. 8 damage at level 2 gives 12.
        return playerDamage + level * 2;
    }

    private void Throw()
    {
        // The axe starts 6 units ahead of the hero, turned to the facing direction.
        Vector3 spawnPos = playerHero.transform.position;
        Vector3 spawnRot = Vector3.zero;
        if (playerHero.FacingDirection == Direction.North)
        {
            spawnPos += new Vector3(0f, 6f, 0f);
        }
        else if (playerHero.FacingDirection == Direction.East)
        {
            spawnPos += new Vector3(6f, 0f, 0f);
            spawnRot = new Vector3(0f, 0f, -90f);
        }
        else if (playerHero.FacingDirection == Direction.South)
        {
            spawnPos += new Vector3(0f, -6f, 0f);
            spawnRot = new Vector3(0f, 0f, 180f);
        }
        else
        {
            spawnPos += new Vector3(-6f, 0f, 0f);
            spawnRot = new Vector3(0f, 0f, 90f);
        }

        GameObject throwObj = Instantiate(throwAttackPrefab, spawnPos, Quaternion.Euler(spawnRot));

        List<AttackEffect> effects = new List<AttackEffect>();
        effects.AddRange(playerHero.GetItemAbilityEffects());
        effects.AddRange(playerHero.GetCharacterAttackEffects());

        // The destroy timer removes an axe that hits nothing.
        throwObj.GetComponent<AttackBase>().Initialise(playerHero, playerHero.GetComponent<Collider2D>(), Damage(playerHero.Damage, abilityLevel), playerHero.TeamId, effects.ToArray(), true);
    }
}
