using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of copies of one component prefab, made in Awake. An item is ready while its GameObject is
/// inactive, so users hand an item back by deactivating it.
/// </summary>
public class ComponentPool<T> : MonoBehaviour where T : Component
{
	protected static ILogger m_Logger = new UnityEngine.Logger(Debug.unityLogger);

	protected const string LOG_TAG_FORMAT = "ComponentPool<{0}>";

	protected const string LOG_MESSAGE = "Setting up a component pool...";

	public string poolID = "myPool";

	[SerializeField]
	protected int poolSize = 10;

	[SerializeField]
	protected T pooledComponentPrefab;

	protected List<T> pooledComponents = new List<T>();

	public List<T> PooledComponents
	{
		get
		{
			return this.pooledComponents;
		}
	}

	private void Awake()
	{
		this.AwakeSetup();
	}

	public virtual void AwakeSetup()
	{
		ComponentPool<T>.m_Logger.Log(string.Format(ComponentPool<T>.LOG_TAG_FORMAT, typeof(T).Name), ComponentPool<T>.LOG_MESSAGE, this);
		for (int i = 0; i < this.poolSize; i++)
		{
			T item = UnityEngine.Object.Instantiate<T>(this.pooledComponentPrefab);
			item.gameObject.SetActive(false);
			item.transform.SetParent(base.transform, false);
			this.pooledComponents.Add(item);
		}
	}

	protected virtual bool IsReady(T item)
	{
		return !item.gameObject.activeInHierarchy;
	}

	/// <summary>
	/// Null means every item is in use; the pool does not grow.
	/// </summary>
	public T GetPooledComponent()
	{
		for (int i = 0; i < this.pooledComponents.Count; i++)
		{
			if (this.IsReady(this.pooledComponents[i]))
			{
				return this.pooledComponents[i];
			}
		}
		return null;
	}

	public void DeactivateAllPoolables()
	{
		for (int i = 0; i < this.pooledComponents.Count; i++)
		{
			this.pooledComponents[i].gameObject.SetActive(false);
		}
	}
}
