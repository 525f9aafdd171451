/*
 * Logs this object's name and its pool's name whenever the pool spawns or despawns it, through
 * methods that the pool calls on its instances.
 */
using UnityEngine;
using PathologicalGames;

public class OnSpawnedExample : MonoBehaviour 
{
	// This function gets called when an instance spawns
	void OnSpawned(SpawnPool pool)
	{
		Debug.Log(string.Format("OnSpawnedExample | OnSpawned running for '{0}' in pool '{1}'.", name, pool.poolName));
	}
	
	
	// This function gets called when an instance despawns
	void OnDespawned(SpawnPool pool)
	{
		Debug.Log(string.Format("OnSpawnedExample | OnDespawned unning for '{0}' in pool '{1}'.", name, pool.poolName));
	}
}
