/*
 * Serializable pairing of an integer score with a target game object.
 */
using UnityEngine;

[System.Serializable]
public class Aggro {
	public int score;
	public GameObject targetObj;
}
