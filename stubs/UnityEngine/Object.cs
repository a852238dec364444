// Stand-in for UnityEngine.Object: the base of every engine object. Keeps Unity's null rule (a destroyed object
// compares equal to null and tests false), names, Instantiate (deep copy, see EngineLoop.Clone), Destroy at the end
// of the frame, DontDestroyOnLoad and FindObjectOfType(s) over the live objects.
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public class Object
	{
		internal bool m_Destroyed;
		internal bool m_PendingDestroy;
		internal string m_Name = "";

		public string name
		{
			get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set
			{
				if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value;
				else m_Name = value;
			}
		}

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

		public static implicit operator bool(Object exists) => !IsNull(exists);

		public static bool operator ==(Object x, Object y)
		{
			bool xNull = IsNull(x), yNull = IsNull(y);
			if (xNull || yNull) return xNull && yNull;
			return ReferenceEquals(x, y);
		}

		public static bool operator !=(Object x, Object y) => !(x == y);

		public override bool Equals(object other)
		{
			if (other == null) return IsNull(this);
			return other is Object o && this == o;
		}

		public override int GetHashCode() => RuntimeHelpers.GetHashCode(this);

		public override string ToString() => name + " (" + GetType().FullName + ")";

		#region Instantiate
		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)EngineLoop.Clone(original, null, false, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			return (T)EngineLoop.Clone(original, parent, false, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
		{
			return (T)EngineLoop.Clone(original, parent, worldPositionStays, false, Vector3.zero, Quaternion.identity);
		}

		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
		{
			return (T)EngineLoop.Clone(original, null, false, true, position, rotation);
		}
		#endregion

		/// <summary>Ends the object at the end of the current frame (OnDisable/OnDestroy run then).</summary>
		public static void Destroy(Object obj)
		{
			EngineLoop.QueueDestroy(obj);
		}

		/// <summary>Moves the object's root GameObject to the DontDestroyOnLoad scene.</summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
			if (go == null) return;
			if (go.transform.m_Parent != null)
			{
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
				return;
			}
			go.m_Scene = SceneManagement.SceneManager.DontDestroyScene;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			T[] all = FindObjectsOfType<T>();
			return all.Length > 0 ? all[0] : null;
		}

		/// <summary>The live objects of type T in active GameObjects (in creation order); no prefabs.</summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var result = new List<T>();
			if (typeof(T) == typeof(GameObject) || typeof(T) == typeof(Object))
			{
				foreach (GameObject go in EngineLoop.s_GameObjects)
					if (go is T t && EngineLoop.IsLive(go) && go.activeInHierarchy)
						result.Add(t);
			}
			if (typeof(T) != typeof(GameObject))
			{
				foreach (Component c in EngineLoop.s_Components)
					if (c is T t && !c.m_Destroyed && EngineLoop.IsLive(c.m_GameObject) && c.m_GameObject.activeInHierarchy)
						result.Add(t);
			}
			return result.ToArray();
		}
	}
}
