/*
 * Keeps PooledGameObject clones parented under this object: Start creates poolSize inactive
 * clones, and GetPooledObject returns the first one whose game object is inactive in the
 * hierarchy. When none is free, it adds and returns one more clone if shouldGrow is set, and
 * returns null otherwise.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class GameObjectPool : MonoBehaviour
{
	public PooledGameObject pooledObject;

	public bool shouldGrow;

	public string poolID = "myPool";

	public int poolSize = 10;

	[SerializeField]
	private List<PooledGameObject> pooledObjects = new List<PooledGameObject>();

	private void Start()
	{
		this.Setup();
	}

	private void OnDestroy()
	{
	}

	private void Setup()
	{
		for (int i = 0; i < this.poolSize; i++)
		{
			PooledGameObject pooledGameObject = UnityEngine.Object.Instantiate<PooledGameObject>(this.pooledObject);
			pooledGameObject.gameObject.SetActive(false);
			pooledGameObject.transform.SetParent(base.transform);
			this.pooledObjects.Add(pooledGameObject);
		}
	}

	/// <summary>
	/// The object comes back still inactive; the caller must activate it, or the next call returns
	/// the same one.
	/// </summary>
	public PooledGameObject GetPooledObject()
	{
		for (int i = 0; i < this.pooledObjects.Count; i++)
		{
			if (!this.pooledObjects[i].gameObject.activeInHierarchy)
			{
				return this.pooledObjects[i];
			}
		}
		if (this.shouldGrow)
		{
			PooledGameObject pooledGameObject = UnityEngine.Object.Instantiate<PooledGameObject>(this.pooledObject);
			pooledGameObject.transform.SetParent(base.transform);
			this.pooledObjects.Add(pooledGameObject);
			return pooledGameObject;
		}
		return null;
	}
}
