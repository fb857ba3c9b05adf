// Stand-in for PathologicalGames' PoolManager: the pools by name, each made on first use in a scene.
using System.Collections.Generic;
using UnityEngine;

namespace PathologicalGames
{
	public static class PoolManager
	{
		public static readonly SpawnPoolsDict Pools = new SpawnPoolsDict();
	}

	public class SpawnPoolsDict
	{
		readonly Dictionary<string, SpawnPool> pools = new Dictionary<string, SpawnPool>();

		// A pool is a scene object (as the game's pools were): it goes with its scene and is made again on first use in the next.
		public SpawnPool this[string poolName]
		{
			get
			{
				SpawnPool pool;
				if (!pools.TryGetValue(poolName, out pool) || pool == null)
				{
					pool = new GameObject(poolName).AddComponent<SpawnPool>();
					pool.Load(poolName);
					pools[poolName] = pool;
				}
				return pool;
			}
		}
	}
}
