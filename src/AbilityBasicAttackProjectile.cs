/*
 * Projectile basic attack. It offsets the spawn point and rotation by facing direction, spawns the
 * prefab, applies the passive, items and effects, and initialises the attack. It then calls the
 * AttackSpecialRules hook for subclasses.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityBasicAttackProjectile : AbilityBasicAttack {

    public override void InstantiateAttackPrefab()
    {

        Vector3 spawnPos = playerHero.transform.position;
        // Rotation starts at the hero's current accuracy and the facing turn is added to it; for
        // example, East with accuracy 5 gives a z of -85.
        Vector3 rot = new Vector3(0, 0, playerHero.CurrentAccuracy);

        if(playerHero.FacingDirection == Direction.North)
        {
            spawnPos += new Vector3(0, 6, 0);
        }

        if (playerHero.FacingDirection == Direction.East)
        {
            spawnPos += new Vector3(6, 4, 0);
            // Gasket's side spawn is lowered back to the hero's height, giving an offset of (6, 0)
            // facing East or (-6, 0) facing West.
            if(playerHero.heroType == HeroType.Gasket){
                spawnPos += new Vector3(0, -4, 0);
            }
            rot += new Vector3(0, 0, -90);
        }

        if (playerHero.FacingDirection == Direction.South)
        {
            spawnPos += new Vector3(0, -6, 0);
            rot += new Vector3(0, 0, 180);
        }

        if (playerHero.FacingDirection == Direction.West)
        {
            spawnPos += new Vector3(-6, 4, 0);
            if (playerHero.heroType == HeroType.Gasket)
            {
                spawnPos += new Vector3(0, -4, 0);
            }
            rot += new Vector3(0, 0, 90);
        }

        GameObject attack = Instantiate(attackPrefab, spawnPos, Quaternion.Euler(rot));

        AttackBase attackBase = attack.GetComponent<AttackBase>();

        if(playerHero.passiveAbility.passiveType == AbilityPassive.PassiveType.Attack)
        {
            playerHero.passiveAbility.ApplyPassiveAttack(attackBase);
        }     

        playerHero.ActivateAttackItems(attackBase);

        attackBase.attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
        attackBase.attackEffects.AddRange(playerHero.GetItemAttackEffects());

        attackBase.Initialise(playerHero, playerHero.Damage, playerHero.TeamId);
        // Runs after Initialise, so overrides get an initialised attack plus the offset spawn
        // position.
        AttackSpecialRules(attack.GetComponent<AttackBase>(), spawnPos);
    }

    public virtual void AttackSpecialRules (AttackBase attackBase, Vector3 spawnPos){}
}
