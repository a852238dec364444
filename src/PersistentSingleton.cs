using UnityEngine;

/// <summary>
/// A Singleton that survives scene loads. Subclasses that override AwakeSetup call the base
/// version, which marks the object DontDestroyOnLoad.
/// </summary>
public class PersistentSingleton<T> : Singleton<T> where T : MonoBehaviour
{
	protected override void AwakeSetup()
	{
		DontDestroyOnLoad(gameObject);
	}
}
