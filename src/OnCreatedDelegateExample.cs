/*
 * Registers RunMe with PoolManager for the pool named Audio, so that it logs that pool's name when
 * invoked.
 */
using UnityEngine;
using PathologicalGames;

public class OnCreatedDelegateExample : MonoBehaviour 
{
	void Awake() 
	{
		PoolManager.Pools.AddOnCreatedDelegate("Audio", RunMe);
	}
	
	public void RunMe(SpawnPool pool) 
	{
		Debug.Log("Delegate ran for pool " + pool.poolName);
	}
}
