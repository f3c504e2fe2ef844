/*
 * Projectile basic attack that keeps all inherited spawning behaviour unchanged.
 */
using UnityEngine;

public class AbilityBasicAttackAlbert : AbilityBasicAttackProjectile {



}
