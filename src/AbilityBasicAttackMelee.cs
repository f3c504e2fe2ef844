/*
 * Melee basic attack. It spawns the attack prefab a short way ahead of the hero, applies the
 * hero's attack passive, items and effects, then initialises the attack with the hero's damage and
 * team.
 */
using System.Collections.Generic;
using UnityEngine;

public class AbilityBasicAttackMelee : AbilityBasicAttack {


    public override void InstantiateAttackPrefab()
    {
        Vector2 spawnPos = DirectionHelper.DirectionToPoint(playerHero.FacingDirection);

        Vector3 rot = Vector3.zero;

        GameObject attack = Instantiate(attackPrefab, playerHero.transform.position + (Vector3)spawnPos * 10, Quaternion.Euler(rot));
        AttackBase attackBase = attack.GetComponent<AttackBase>();

        if(playerHero.passiveAbility.passiveType == AbilityPassive.PassiveType.Attack)
        {
            playerHero.passiveAbility.ApplyPassiveAttack(attackBase);
        }

        playerHero.ActivateAttackItems(attackBase);

        attackBase.attackEffects.AddRange(playerHero.GetCharacterAttackEffects());
        attackBase.attackEffects.AddRange(playerHero.GetItemAttackEffects());

        attackBase.Initialise(playerHero, playerHero.Damage, playerHero.TeamId);

        // The prefab is never rotated, so for North and South the box collider's width and height
        // are swapped instead; for example, a 12 by 4 box becomes 4 by 12.
        BoxCollider2D coll = attack.GetComponent<BoxCollider2D>();
        if (playerHero.FacingDirection == Direction.North || playerHero.FacingDirection == Direction.South)
        {
            coll.size = new Vector2(coll.size.y, coll.size.x);
        }
       
    }
}
