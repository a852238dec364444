/*
 * Holds a static registry of component pools keyed by poolID; AddPool skips a pool already
 * registered, and RemovePool ignores unknown IDs.
 */
using UnityEngine;
using System.Collections.Generic;

namespace TAR
{
	public class PoolingManager : Singleton<PoolingManager>
	{
		public static Dictionary<string, ComponentPool<Component>> pools = new Dictionary<string, ComponentPool<Component>>();

		protected override void AwakeSetup()
		{
		}

		protected override void Destroy()
		{
		}

		public static void AddPool(ComponentPool<Component> pool)
		{
			if (PoolingManager.pools.ContainsValue(pool))
			{
				return;
			}
			// A different pool with a poolID already in use makes Dictionary.Add throw
			// ArgumentException.
			PoolingManager.pools.Add(pool.poolID, pool);
		}

		public static void RemovePool(string poolID)
		{
			if (!PoolingManager.pools.ContainsKey(poolID))
			{
				return;
			}
			PoolingManager.pools.Remove(poolID);
		}
	}
}
