/*
 * Declares a projectile basic attack that adds nothing to its base class.
 */
using UnityEngine;
using XInputDotNetPure;

public class AbilityBasicAttackDrake : AbilityBasicAttackProjectile
{
}
