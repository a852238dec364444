// Stand-in for UnityEngine.Component: a part of a GameObject, with the GetComponent family and tag helpers.
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		// Engine state: Awake has run, OnEnable has run (not yet undone by OnDisable), Start has run, being ended.
		internal bool m_Awoken;
		internal bool m_Active;
		internal bool m_Started;
		internal bool m_Ending;

		public GameObject gameObject => m_GameObject;
		public Transform transform => m_GameObject.transform;

		public string tag
		{
			get => m_GameObject.tag;
			set => m_GameObject.tag = value;
		}

		public bool CompareTag(string tag) => m_GameObject.CompareTag(tag);

		public T GetComponent<T>() => m_GameObject.GetComponent<T>();
		public Component GetComponent(Type type) => m_GameObject.GetComponent(type);
		public T[] GetComponents<T>() => m_GameObject.GetComponents<T>();
		public T GetComponentInChildren<T>() => m_GameObject.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>() => m_GameObject.GetComponentsInChildren<T>();
		public T GetComponentInParent<T>() => m_GameObject.GetComponentInParent<T>();
	}
}
