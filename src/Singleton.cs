using UnityEngine;

/// <summary>
/// One live component of type T, reached through the static instance. The first one awake is
/// registered and a later duplicate destroys itself. Init creates a GameObject named for T when
/// none exists. Subclasses use the AwakeSetup, Destroy, Enable and Disable hooks instead of
/// Unity's messages, which are only forwarded for the registered instance.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
	public static T instance { get; private set; }

	public static bool IsInited { get { return instance != null; } }

	public static void Init()
	{
		if(IsInited)
			return;

		// A Singleton<T> registers itself in Awake, during AddComponent; any other component is
		// registered here.
		T component = new GameObject(typeof(T).Name).AddComponent<T>();
		if(!IsInited)
			instance = component;
	}

	#region Unity Messages
	protected void Awake()
	{
		if(IsInited && instance != this)
		{
			Destroy(gameObject);
			return;
		}

		instance = this as T;
		AwakeSetup();
	}

	protected void OnEnable()
	{
		if(instance == this)
			Enable();
	}

	protected void OnDisable()
	{
		if(instance == this)
			Disable();
	}

	protected void OnDestroy()
	{
		if(instance != this)
			return;

		Destroy();
		instance = null;
	}
	#endregion

	#region Hooks
	protected virtual void AwakeSetup() { }
	protected virtual void Destroy() { }
	protected virtual void Enable() { }
	protected virtual void Disable() { }
	#endregion
}
