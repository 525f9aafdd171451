/*
 * Spawns the particle prefab from the named pool at this object's position and rotation every
 * spawnInterval seconds, looking up the pool by name for each spawn.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class ReallySimpleParticleSpawner : MonoBehaviour
{
	public string poolName;
	public ParticleSystem prefab;
	public float spawnInterval = 1f;

	void Start()
	{
		StartCoroutine(ParticleSpawner());
	}
	
	
	IEnumerator ParticleSpawner()
	{
		while (true)
		{
			PoolManager.Pools[poolName]
				.Spawn(prefab, transform.position, transform.rotation);

			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
