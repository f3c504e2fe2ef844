/*
 * Builds a dungeon behind the menu whenever this component is enabled and tears it down when it is
 * disabled. Enabling waits one fixed update, then generates dungeon data from the menu layout. It
 * passes that data to the AI spawner, the environment builder, the pathfinding graph and the room
 * builder in that order, and keeps the environment's root object. Disabling stops any pending
 * build, destroys that root and the room objects, turns the spawner off and removes leftover
 * tagged objects.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MenuDungeonController : MonoBehaviour
{

	public static MenuDungeonController instance;

	[HideInInspector]
	public GameObject DungeonRootObj;

	public GameObject[] dungeonLogoObj;

	DungeonData menuDungeonData;
	bool astarBuilt;


	void Awake ()
	{
		instance = this;
	}


	void OnEnable ()
	{
		StartCoroutine(BuildRoutine());
	}

	void OnDisable ()
	{
		StopAllCoroutines();
		if (DungeonRootObj != null) {
			Destroy(DungeonRootObj);
		}
		if (RoomBuilder.instance != null) {
			RoomBuilder.instance.DestroyAll();
		}
		AISpawnController.instance.gameObject.SetActive(false);
		CleanScene();
	}

	void CleanScene ()
	{
		GameObject[] list = GameObject.FindGameObjectsWithTag("Attack");
		for (int i = 0; i < list.Length; i++) {
			Destroy(list[i]);
		}
		list = GameObject.FindGameObjectsWithTag("CombatText");
		for (int i = 0; i < list.Length; i++) {
			Destroy(list[i]);
		}
		list = GameObject.FindGameObjectsWithTag("Effect");
		for (int i = 0; i < list.Length; i++) {
			Destroy(list[i]);
		}
		list = GameObject.FindGameObjectsWithTag("Monster");
		for (int i = 0; i < list.Length; i++) {
			Destroy(list[i]);
		}
	}


	IEnumerator BuildRoutine ()
	{
		yield return new WaitForFixedUpdate();
		BuildDungeon();
	}

		
	void BuildDungeon ()
	{

		if (DungeonRootObj != null) {
			Destroy(DungeonRootObj);
		}

		// The spawner object is switched on before Initiate is called on it. OnDisable switches it
		// off again.
		AISpawnController.instance.gameObject.SetActive(true);
		
		// Casting the tick count to int keeps only its low 32 bits, so each build is seeded from
		// the clock.
		int randomSeedValue = (int)System.DateTime.Now.Ticks;
		Random.seed = randomSeedValue;
		
		menuDungeonData = DungeonCreator.GenerateAsciiDungeonData(DungeonCreator.MenuAsciiDungeonData(), null);

		AISpawnController.instance.Initiate(menuDungeonData);
		DungeonEnvironmentBuilder.instance.BuildMenuDungeon(menuDungeonData);
		// The graph is generated only on the first build. astarBuilt is never reset, so later
		// builds skip GenerateNewGraph.
		if (!astarBuilt) {
			astarBuilt = true;
			DungeonAstarController.instance.GenerateNewGraph(menuDungeonData, null);
		}
		

		if (RoomBuilder.instance != null) {
			RoomBuilder.instance.Build();
		}

		DungeonRootObj = DungeonEnvironmentBuilder.instance.currentDungeonRootObj;
	}




	

	
}
