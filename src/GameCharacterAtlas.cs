using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Stores all game characters.
/// </summary>

public class GameCharacterAtlas : MonoBehaviour 
{
	/// <summary>
	/// Singleton set in Awake. If several atlases exist, the last one to wake wins.
	/// </summary>
	public static GameCharacterAtlas instance;

	public MonsterAtlasItem[] monsterPrefabs;
	public MonsterAtlasItem[] petPrefabs;

	public GameObject playerPrefab;

	// Get all active monsters
	[HideInInspector]
	public List<GameObject> activeMonsters = new List<GameObject>();

	[HideInInspector]
	public List<GameObject> activePets = new List<GameObject>();

	// Get all active players
	[HideInInspector]
	public List<GameObject> activePlayers = new List<GameObject>();

	[HideInInspector]
	public List<GameObject> activePlayerEntities = new List<GameObject>();

	void Awake()
	{
		instance = this;
	}

	// Generate a monster gameobject
	public GameObject GetMonsterObject( Monster.MonsterType _monsterType )
	{
		// The first entry with a matching type wins. Later duplicates are ignored.
		for( int i=0; i<monsterPrefabs.Length; i++ )
		{
			if( monsterPrefabs[ i ].monsterType == _monsterType )
			{
				// Spawned at the origin and registered as active. Returns null when the type has
				// no entry.
				GameObject monObj = Instantiate( monsterPrefabs[ i ].prefab, Vector3.zero, Quaternion.identity );

				activeMonsters.Add( monObj );

				return monObj;
			}
		}

		return null;
	}

	/// <summary>
	/// Returns the prefab without instantiating or registering it. Monsters are checked before
	/// pets.
	/// </summary>
	public GameObject GetMonsterAtlasObject( Monster.MonsterType _monsterType )
	{
		for( int i=0; i<monsterPrefabs.Length; i++ )
		{
			if( monsterPrefabs[ i ].monsterType == _monsterType )
			{
				return monsterPrefabs[ i ].prefab;
			}
		}

		for( int i=0; i<petPrefabs.Length; i++ )
		{
			if( petPrefabs[ i ].monsterType == _monsterType )
			{
				return petPrefabs[ i ].prefab;
			}
		}

		return null;
	}

	// Get pet object
	public GameObject GetPetObject( Monster.MonsterType _monsterType )
	{
		for( int i=0; i<petPrefabs.Length; i++ )
		{
			if( petPrefabs[ i ].monsterType == _monsterType )
			{
				GameObject petObj = Instantiate( petPrefabs[ i ].prefab, Vector3.zero, Quaternion.identity );

				activePets.Add( petObj );

				return petObj;
			}
		}

		return null;
	}

	// Generate a player character
	public GameObject GetPlayerObject()
	{
		// Registered in activePlayers, not activePlayerEntities.
		GameObject playerObj = Instantiate( playerPrefab, Vector3.zero, Quaternion.identity );

		activePlayers.Add( playerObj );

		return playerObj;
	}

	public GameObject[] GetActiveMonsters()
	{
		// Remove any null pieces in the list
		activeMonsters.RemoveAll( delegate( GameObject obj ) { return obj == null; } );

		return activeMonsters.ToArray();
	}

	public GameObject[] GetActivePets()
	{
		// Remove any null pieces in the list
		activePets.RemoveAll( delegate( GameObject obj ) { return obj == null; } );

		return activePets.ToArray();
	}
	
	/*
	 *  Get all objects on an enemy team 
	 */
	public GameObject[] GetActiveEnemyTeamObjects( int _teamId )
	{

		// Remove any null pieces in the list
		activeMonsters.RemoveAll( delegate( GameObject obj ) { return obj == null; } );

		// Remove anything which is not active
		activeMonsters.RemoveAll( delegate( GameObject obj ) { return !obj.activeSelf; } );

		// Null and inactive entries must be removed first, because RemoveDeadCharacters calls
		// GetComponent on every entry.
		RemoveDeadCharacters( ref activeMonsters );

		// Remove any null pieces in the list
		activePets.RemoveAll( delegate( GameObject obj ) { return obj == null; } );

		// Remove anything which is not active
		activePets.RemoveAll( delegate( GameObject obj ) { return !obj.activeSelf; } );

		RemoveDeadCharacters( ref activePets );

		// Remove any null pieces in the list
		activePlayers.RemoveAll( delegate( GameObject obj ) { return obj == null; } );

		// activePlayers is only pruned of null entries. Inactive or dead players stay in the
		// result.
		activePlayerEntities.RemoveAll( delegate( GameObject obj ) { return obj == null; } );

		// Remove anything which is not active
		activePlayerEntities.RemoveAll( delegate( GameObject obj ) { return !obj.activeSelf; } );

		RemoveDeadCharacters( ref activePlayerEntities );

		// Make list of all enemy characters
		List<GameObject> enemyCharObjs = new List<GameObject>();

		// Add all characters to list
		enemyCharObjs.AddRange( activeMonsters );
		enemyCharObjs.AddRange( activePets );
		enemyCharObjs.AddRange( activePlayers );
		enemyCharObjs.AddRange( activePlayerEntities );

		// Remove any characters from our team, no enemy check is performed if -1 is provided
		if( _teamId != -1 )
		{
			// Every entry needs a GameCharacter. A team id of -1 returns everything.
			enemyCharObjs.RemoveAll( delegate( GameObject obj ) { return obj.GetComponent<GameCharacter>().TeamId == _teamId; } );
		}

		return enemyCharObjs.ToArray();
	}

	private void RemoveDeadCharacters( ref List<GameObject> charObjs )
	{
		// Dead entries are collected first and removed afterwards, so the list is not changed
		// while it is walked by index.
		List<GameObject> removeList = new List<GameObject>();

		for( int i = 0; i < charObjs.Count; i++ )
		{
			GameCharacter gc = charObjs[ i ].GetComponent<GameCharacter>();
			// Every entry must carry a GameCharacter component.
			if( gc.alive == false )
				removeList.Add( charObjs[ i ] );
		}

		for( int i = 0; i < removeList.Count; i++ )
		{
			charObjs.Remove( removeList[ i ] );
		}
	}
}
