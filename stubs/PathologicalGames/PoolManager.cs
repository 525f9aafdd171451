/*
 * Stand-in for the PathologicalGames PoolManager plug-in: not the plug-in. PoolManager.Pools finds
 * SpawnPools by name: a SpawnPool registers itself when it wakes (under poolName, or its object's name
 * when poolName is empty), and a name that no live pool has gets a new pool object made on demand.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames {
	/// <summary>Called with a pool once a pool of the awaited name exists.</summary>
	public delegate void OnCreatedDelegate(SpawnPool pool);

	public static class PoolManager {
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict {
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();
		readonly Dictionary<string, OnCreatedDelegate> waiting = new Dictionary<string, OnCreatedDelegate>();

		/// <summary>The live pool named key: a registered one, else one in the scene, else a new one.</summary>
		public SpawnPool this[string key] {
			get {
				SpawnPool pool = Find(key);
				if (pool == null) {
					foreach (Object o in Object.FindObjectsOfType(typeof(SpawnPool))) {
						SpawnPool found = o as SpawnPool;
						if (found != null && found.PoolName == key) {
							Add(found);
							return found;
						}
					}
					pool = new GameObject(key).AddComponent<SpawnPool>();
					Add(pool); // in case AddComponent defers Awake
				}
				return pool;
			}
		}

		/// <summary>Calls createdDelegate with the pool named poolName now if it exists, else once
		/// it is made.</summary>
		public void AddOnCreatedDelegate(string poolName, OnCreatedDelegate createdDelegate) {
			SpawnPool pool = Find(poolName);
			if (pool != null) {
				createdDelegate(pool);
				return;
			}
			OnCreatedDelegate old;
			waiting.TryGetValue(poolName, out old);
			waiting[poolName] = old + createdDelegate;
		}

		internal void Add(SpawnPool pool) {
			string name = pool.poolName = pool.PoolName;
			if (Find(name) == pool) {
				return;
			}
			pools[name] = pool;
			OnCreatedDelegate created;
			if (waiting.TryGetValue(name, out created)) {
				waiting.Remove(name);
				created(pool);
			}
		}

		internal void Remove(SpawnPool pool) {
			SpawnPool registered;
			if (pools.TryGetValue(pool.PoolName, out registered) && (object)registered == pool) {
				pools.Remove(pool.PoolName);
			}
		}

		SpawnPool Find(string name) {
			SpawnPool pool;
			if (name != null && pools.TryGetValue(name, out pool)) {
				if (pool != null) {
					return pool;
				}
				pools.Remove(name); // destroyed with its scene
			}
			return null;
		}
	}
}
