/*
 * Serializable data pairing an attacking character with a tick count and a timer.
 */
using System;

[Serializable]
public class DamageOverTime {
	public GameCharacter attackerChar;
	
	public int dotCount;
	public float timer;
}
