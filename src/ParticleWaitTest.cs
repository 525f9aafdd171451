/*
 * Repeatedly exercises a named particle pool, spawning the prefab at its own position and
 * rotation. In each cycle it checks every three seconds until that emitter finishes, then spawns
 * another that is despawned after two seconds. It then waits two seconds and spawns a third, which
 * it leaves running.
 */
using UnityEngine;
using System.Collections;
using PathologicalGames;

public class ParticleWaitTest : MonoBehaviour
{
	public string particlesPoolName;
	public ParticleSystem particleSystemPrefab;
	public float spawnInterval = 0.25f;
	
	
	IEnumerator Start()
	{
		SpawnPool particlesPool = PoolManager.Pools[particlesPoolName];
		
		ParticleSystem prefab = particleSystemPrefab;
		Vector3 prefabPosition = particleSystemPrefab.transform.position;
		Quaternion prefabRot = particleSystemPrefab.transform.rotation;

		while (true)
		{
			yield return new WaitForSeconds(spawnInterval);
			
			ParticleSystem emitter = particlesPool.Spawn(prefab, prefabPosition, prefabRot);
			
			// Wait until the particle system is done
			while (emitter.IsAlive(true) == true)
			{
				yield return new WaitForSeconds(3);
			}
			
			ParticleSystem despawnedEmitter = particlesPool.Spawn(prefab, prefabPosition, prefabRot);
			particlesPool.Despawn(despawnedEmitter.transform, 2);
			
			yield return new WaitForSeconds(2);

			particlesPool.Spawn(prefab, prefabPosition, prefabRot);
		}
	}	
}
