/*
 * Melee basic attack subclass that adds no members of its own.
 */
using UnityEngine;

public class AbilityBasicAttackFreyaMelee : AbilityBasicAttackMelee {
	
}
