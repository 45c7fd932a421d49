// Stand-in for the Pool Manager plug-in (PathologicalGames): named pools that spawn clones of
// registered prefabs or reuse despawned instances, send OnSpawned, and despawn by deactivating.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();

		static PoolManager()
		{
			StandIn.Resetting += () => Pools.Clear();
		}
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		/// <summary>The pool of that name; an unknown name is an error that names it.</summary>
		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!pools.TryGetValue(poolName, out pool))
					throw new KeyNotFoundException("No pool named '" + poolName + "'");
				return pool;
			}
		}

		/// <summary>Stand-in only: makes an empty pool of that name (replacing one of the same name).</summary>
		public SpawnPool Create(string poolName)
		{
			SpawnPool pool = new SpawnPool(poolName);
			pools[poolName] = pool;
			return pool;
		}

		internal void Clear() { pools.Clear(); }
	}

	public class SpawnPool
	{
		class PrefabPool
		{
			public GameObject prefab;
			public int count;                   // instances made, for the running number
			public List<Transform> spawned = new List<Transform>();
			public List<Transform> despawned = new List<Transform>();
		}

		public readonly string poolName;
		readonly Dictionary<string, PrefabPool> prefabs = new Dictionary<string, PrefabPool>();

		internal SpawnPool(string poolName) { this.poolName = poolName; }

		/// <summary>Stand-in only: registers a prefab (made with StandIn.NewPrefab) under its name.</summary>
		public void AddPrefab(GameObject prefab)
		{
			prefabs[prefab.name] = new PrefabPool { prefab = prefab };
		}

		/// <summary>Spawns at local zero under parent (scene root when null).</summary>
		public Transform Spawn(string prefabName, Transform parent)
		{
			return Spawn(prefabName, parent, true, Vector3.zero, Quaternion.identity);
		}

		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot)
		{
			return Spawn(prefabName, null, false, pos, rot);
		}

		/// <summary>Spawns at the world position and rotation, then parents it (keeping them).</summary>
		public Transform Spawn(string prefabName, Vector3 pos, Quaternion rot, Transform parent)
		{
			return Spawn(prefabName, parent, false, pos, rot);
		}

		Transform Spawn(string prefabName, Transform parent, bool local, Vector3 pos, Quaternion rot)
		{
			PrefabPool pp;
			if (!prefabs.TryGetValue(prefabName, out pp))
				throw new ArgumentException("Pool '" + poolName + "' has no prefab named '" + prefabName + "'");
			pp.despawned.RemoveAll(t => t == null);
			pp.spawned.RemoveAll(t => t == null);
			Transform inst;
			if (pp.despawned.Count > 0)
			{
				inst = pp.despawned[0];
				pp.despawned.RemoveAt(0);
			}
			else
			{
				inst = UnityEngine.Object.Instantiate(pp.prefab, pos, rot).transform;
				inst.gameObject.name = pp.prefab.name + (++pp.count).ToString("000");
			}
			pp.spawned.Add(inst);
			// Instances wait at the scene root, so this is the prefab's scale whichever parent it had.
			inst.localScale = pp.prefab.transform.localScale;
			if (local)
			{
				inst.SetParent(parent, false);
				inst.localPosition = Vector3.zero;
				inst.localRotation = Quaternion.identity;
			}
			else
			{
				inst.position = pos;
				inst.rotation = rot;
				inst.parent = parent;
			}
			inst.gameObject.SetActive(true);
			inst.gameObject.SendMessage("OnSpawned");
			return inst;
		}

		/// <summary>Deactivates a spawned instance and moves it to the scene root for reuse; anything else prints a line.</summary>
		public void Despawn(Transform instance)
		{
			foreach (PrefabPool pp in prefabs.Values)
			{
				if (!pp.spawned.Remove(instance)) continue;
				instance.gameObject.SetActive(false);
				instance.parent = null;
				pp.despawned.Add(instance);
				return;
			}
			StandIn.Print("pool " + poolName + ": " + (instance != null ? instance.name : "null") + " is not spawned here");
		}

		public bool IsSpawned(Transform instance)
		{
			if (instance == null) return false;
			foreach (PrefabPool pp in prefabs.Values)
				if (pp.spawned.Contains(instance)) return true;
			return false;
		}
	}
}
