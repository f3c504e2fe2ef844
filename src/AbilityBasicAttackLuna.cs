/*
 * Basic projectile attack that swaps in a cold-arrow prefab for the Luna hero once her passive has
 * any level, then hands off to the base spawn.
 */
using UnityEngine;

public class AbilityBasicAttackLuna : AbilityBasicAttackProjectile
{
    public GameObject lunaColdArrowPrefab;

    public override void InstantiateAttackPrefab()
    {
        if(playerHero.heroType == HeroType.Luna && playerHero.passiveAbility.abilityLevel > 0)
        {
            attackPrefab = lunaColdArrowPrefab;
        }

        base.InstantiateAttackPrefab();
    }
}
