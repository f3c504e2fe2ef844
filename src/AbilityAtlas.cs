/*
 * Singleton lookup that returns an ability prefab by the integer value of its AbilityType.
 */
using UnityEngine;

public class AbilityAtlas : MonoBehaviour {

	public static AbilityAtlas instance;
	
	public GameObject[] atlas;

	void Awake () {
		instance = this;
	}

	public GameObject GetAbilityPrefab (AbilityType aType) {
		return atlas[(int)aType];
	}
}
