/*
 * Pairs a monster type with the prefab the atlas instantiates.
 */
using UnityEngine;

[System.Serializable]
public class MonsterAtlasItem 
{
	public Monster.MonsterType monsterType;
	public GameObject prefab;
}
