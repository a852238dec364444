// Stand-in for UnityEngine.GameObject: a named node holding components, with activation, tag and layer.
// A GameObject made with `new` is live at once in the active scene; EngineLoop.NewPrefab makes one that is not.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_Components = new List<Component>();
		internal Transform m_Transform;
		internal bool m_ActiveSelf = true;
		internal bool m_IsPrefab;
		internal bool m_Ending;
		internal SceneManagement.SceneData m_Scene;
		string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }

		public GameObject(string name) : this(name, typeof(Transform), false) { }

		internal GameObject(string name, Type transformType, bool prefab)
		{
			m_Name = name;
			m_IsPrefab = prefab;
			m_Scene = prefab ? null : SceneManagement.SceneManager.ActiveSceneData;
			EngineLoop.s_GameObjects.Add(this);
			m_Transform = (Transform)EngineLoop.CreateComponent(this, transformType);
		}

		public Transform transform => m_Transform;

		internal GameObject Root
		{
			get
			{
				Transform t = m_Transform;
				while (t.m_Parent != null) t = t.m_Parent;
				return t.m_GameObject;
			}
		}

		/// <summary>
		/// Any int is stored as the layer here, unlike Unity, which rejects a value outside 0 to 31
		/// with an error.
		/// </summary>
		public int layer { get; set; }

		public string tag
		{
			get => m_Tag;
			// Any string is taken as the tag here, unlike Unity, which throws when the tag is not
			// defined in the tag manager.
			set => m_Tag = value;
		}

		public bool CompareTag(string tag) => m_Tag == tag;

		public bool activeSelf => m_ActiveSelf;

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = m_Transform; t != null; t = t.m_Parent)
					if (!t.m_GameObject.m_ActiveSelf) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value) return;
			m_ActiveSelf = value;
			EngineLoop.RefreshTree(this);
		}

		#region Components
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public Component AddComponent(Type componentType)
		{
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				// A RectTransform replaces the plain Transform, as in Unity.
				if (componentType.IsInstanceOfType(m_Transform)) return null;
				return EngineLoop.ReplaceTransform(this, componentType);
			}
			Component c = EngineLoop.CreateComponent(this, componentType);
			EngineLoop.Refresh(c);
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed) return t;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_Components)
				if (c is T t && !c.m_Destroyed) list.Add(t);
			return list.ToArray();
		}

		/// <summary>Depth first over this GameObject and its children, skipping inactive ones.</summary>
		public T GetComponentInChildren<T>()
		{
			if (!activeInHierarchy) return default(T);
			T found = GetComponent<T>();
			if (found != null) return found;
			foreach (Transform child in m_Transform.m_Children)
			{
				found = child.m_GameObject.GetComponentInChildren<T>();
				if (found != null) return found;
			}
			return default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			var list = new List<T>();
			CollectInChildren(list);
			return list.ToArray();
		}

		void CollectInChildren<T>(List<T> list)
		{
			if (!activeInHierarchy) return;
			list.AddRange(GetComponents<T>());
			foreach (Transform child in m_Transform.m_Children)
				child.m_GameObject.CollectInChildren(list);
		}

		public T GetComponentInParent<T>()
		{
			for (Transform t = m_Transform; t != null; t = t.m_Parent)
			{
				if (!t.m_GameObject.activeInHierarchy) continue;
				T found = t.m_GameObject.GetComponent<T>();
				if (found != null) return found;
			}
			return default(T);
		}
		#endregion
	}
}
