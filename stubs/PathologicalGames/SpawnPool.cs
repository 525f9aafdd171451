/*
 * Stand-in for the PathologicalGames SpawnPool component: not the plug-in. Spawn reuses a despawned
 * (inactive) instance of the same prefab, or instantiates one, under the pool's transform, and
 * broadcasts OnSpawned(pool) to it; Despawn broadcasts OnDespawned(pool) and deactivates it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	public class SpawnPool : MonoBehaviour {
		public string poolName = "";

		readonly Dictionary<GameObject, List<Transform>> instances = new Dictionary<GameObject, List<Transform>>();
		readonly HashSet<Transform> spawned = new HashSet<Transform>();

		internal string PoolName {
			get { return string.IsNullOrEmpty(poolName) ? gameObject.name : poolName; }
		}

		void Awake() {
			poolName = PoolName;
			PoolManager.Pools.Add(this);
		}

		void OnDestroy() {
			PoolManager.Pools.Remove(this);
		}

		public Transform Spawn(GameObject prefab) {
			return Spawn(prefab, prefab.transform.position, prefab.transform.rotation);
		}

		public Transform Spawn(GameObject prefab, Vector3 pos, Quaternion rot) {
			List<Transform> list;
			if (!instances.TryGetValue(prefab, out list)) {
				list = instances[prefab] = new List<Transform>();
			}
			list.RemoveAll(t => t == null); // destroyed with a parent they were moved under
			spawned.RemoveWhere(t => t == null);
			Transform instance = list.Find(t => !spawned.Contains(t));
			if (instance == null) {
				instance = ((GameObject)Instantiate(prefab, pos, rot)).transform;
				list.Add(instance);
			}
			instance.SetParent(transform);
			instance.position = pos;
			instance.rotation = rot;
			instance.gameObject.SetActive(true);
			spawned.Add(instance);
			instance.gameObject.BroadcastMessage("OnSpawned", this, SendMessageOptions.DontRequireReceiver);
			return instance;
		}

		public ParticleSystem Spawn(ParticleSystem prefab, Vector3 pos, Quaternion rot) {
			return Spawn(prefab.gameObject, pos, rot).GetComponent<ParticleSystem>();
		}

		public AudioSource Spawn(AudioSource prefab, Vector3 pos, Quaternion rot) {
			return Spawn(prefab.gameObject, pos, rot).GetComponent<AudioSource>();
		}

		/// <summary>True while instance is out of this pool (spawned and not yet despawned).</summary>
		public bool IsSpawned(Transform instance) {
			return instance != null && spawned.Contains(instance);
		}

		public void Despawn(Transform instance) {
			if (!IsSpawned(instance)) {
				Debug.LogError("SpawnPool " + PoolName + ": " + (instance == null ? "null" : instance.name) + " was not spawned by this pool");
				return;
			}
			spawned.Remove(instance);
			instance.gameObject.BroadcastMessage("OnDespawned", this, SendMessageOptions.DontRequireReceiver);
			instance.gameObject.SetActive(false);
		}

		/// <summary>Despawns instance after seconds, unless it was despawned already.</summary>
		public void Despawn(Transform instance, float seconds) {
			StartCoroutine(DespawnLater(instance, seconds));
		}

		IEnumerator DespawnLater(Transform instance, float seconds) {
			yield return new WaitForSeconds(seconds);
			if (IsSpawned(instance)) {
				Despawn(instance);
			}
		}
	}
}
