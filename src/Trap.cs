/*
 * Base component holding a trap's type, with static helpers that sort TrapType values into
 * gargoyle and spear families. Null belongs to neither family.
 */
using UnityEngine;

// Base class of all dungeon traps
public class Trap : MonoBehaviour {

	public enum TrapType {
		Null,
		Gargoyle_Fire,
		Gargoyle_Poison,
		Gargoyle_Shock,
		Gargoyle_Cold,
		Spear_Physical
	}

	public TrapType trapType;


	public static bool IsGargoyleTrap(TrapType _trapType) {
		// Values are checked one by one, so their order in the enum does not matter.
		if (_trapType == TrapType.Gargoyle_Fire || _trapType == TrapType.Gargoyle_Cold || _trapType == TrapType.Gargoyle_Shock || _trapType == TrapType.Gargoyle_Poison) {
			return true;
		}
		return false;
	}

	public static bool IsSpearTrap(TrapType _trapType) {
		if (_trapType == TrapType.Spear_Physical) {
			return true;
		}
		return false;
	}
}
