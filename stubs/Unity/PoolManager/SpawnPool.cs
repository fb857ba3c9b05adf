// Stand-in for PathologicalGames' SpawnPool: spawns and despawns reusable copies of its prefabs, with OnSpawned/OnDespawned.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public class SpawnPool : MonoBehaviour
	{
		public string poolName;
		public readonly Dictionary<string, Transform> prefabs = new Dictionary<string, Transform>();
		readonly Dictionary<Transform, Transform> prefabOf = new Dictionary<Transform, Transform>();
		readonly HashSet<Transform> spawned = new HashSet<Transform>();

		internal void Load(string name)
		{
			poolName = name;
			foreach (GameObject prefab in Resources.LoadPrefabs("Pools/" + name))
				prefabs[prefab.name] = prefab.transform;
		}

		public Transform Spawn(Transform prefab)
		{
			Transform inst = null;
			foreach (var pair in prefabOf)
				if (pair.Value == prefab && pair.Key != null && !spawned.Contains(pair.Key)) { inst = pair.Key; break; }
			if (inst == null)
			{
				inst = ((GameObject)Instantiate(prefab.gameObject)).transform;
				prefabOf[inst] = prefab;
			}
			spawned.Add(inst);
			inst.parent = transform;
			inst.position = prefab.position;
			inst.rotation = prefab.rotation;
			inst.gameObject.SetActive(true);
			inst.gameObject.BroadcastMessage("OnSpawned", SendMessageOptions.DontRequireReceiver);
			return inst;
		}

		public void Despawn(Transform inst)
		{
			// An instance this pool has not spawned is ignored silently here, while PoolManager's
			// SpawnPool logs an error for it.
			if (!spawned.Remove(inst)) return;
			inst.gameObject.BroadcastMessage("OnDespawned", SendMessageOptions.DontRequireReceiver);
			inst.gameObject.SetActive(false);
			inst.parent = transform;
		}

		public bool IsSpawned(Transform inst)
		{
			return spawned.Contains(inst);
		}
	}
}
