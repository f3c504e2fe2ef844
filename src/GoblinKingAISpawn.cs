/*
 * Spawns one random minion at this point's position for a given team.
 */
using UnityEngine;

public class GoblinKingAISpawn : MonoBehaviour 
{
	public void Spawn( int teamId )
	{
		Monster.MonsterType monType = Monster.MonsterType.Gremlin_Warrior;
		int rng = Random.Range( 1, 101 );
		// Rolls 1 to 100: 30% warrior, 30% archer, 15% shaman, 10% boomer, 15% cave troll.
		if( rng <= 30 )
		{
			monType = Monster.MonsterType.Gremlin_Warrior;
		}
		else if( rng <= 60 )
		{
			monType = Monster.MonsterType.Gremlin_Archer;
		}
		else if( rng <= 75 )
		{
			monType = Monster.MonsterType.Gremlin_Shaman;
		}
		else if( rng <= 85 )
		{
			monType = Monster.MonsterType.Gremlin_Boomer;
		}
		else if( rng <= 100 )
		{
			monType = Monster.MonsterType.Cave_Troll;
		}

		AISpawnController.instance.SpawnMonster( monType, transform.position, teamId );
	}
}
