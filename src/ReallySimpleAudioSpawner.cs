/*
 * Spawns the audio prefab from the SpawnPool on this same object every spawnInterval seconds, at
 * this object's position, and gives each instance a random pitch between 0.7 and 1.4.
 */
using System.Collections;
using PathologicalGames;
using UnityEngine;

public class ReallySimpleAudioSpawner : MonoBehaviour
{
	public AudioSource prefab;
	public float spawnInterval = 2f;

	SpawnPool pool;


	void Start()
	{
		pool = GetComponent<SpawnPool>();
		StartCoroutine(Spawner());
	}
	
	
	IEnumerator Spawner()
	{
		while (true)
		{
			AudioSource instance = pool.Spawn(prefab, transform.position, transform.rotation);
			instance.pitch = UnityEngine.Random.Range(0.7f, 1.4f);
			yield return new WaitForSeconds(spawnInterval);
		}
	}
}
