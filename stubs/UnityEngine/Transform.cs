// Stand-in for UnityEngine.Transform: position, rotation and scale in a parent/child hierarchy with sibling order.
// World values are computed through the parents (translate, rotate, scale), as in Unity.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component
	{
		internal Vector3 m_LocalPosition;
		internal Quaternion m_LocalRotation = Quaternion.identity;
		internal Vector3 m_LocalScale = Vector3.one;
		internal Transform m_Parent;
		internal readonly List<Transform> m_Children = new List<Transform>();

		protected Transform() { }

		#region Local and world values
		public Vector3 localPosition
		{
			get => m_LocalPosition;
			set => m_LocalPosition = value;
		}

		public Vector3 localScale
		{
			get => m_LocalScale;
			set => m_LocalScale = value;
		}

		public Vector3 localEulerAngles
		{
			get => m_LocalRotation.eulerAngles;
			set => m_LocalRotation = Quaternion.Euler(value);
		}

		public Vector3 position
		{
			get => m_Parent == null ? m_LocalPosition : m_Parent.TransformPoint(m_LocalPosition);
			set => m_LocalPosition = m_Parent == null ? value : m_Parent.InverseTransformPoint(value);
		}

		public Quaternion rotation
		{
			get => m_Parent == null ? m_LocalRotation : m_Parent.rotation * m_LocalRotation;
			set => m_LocalRotation = m_Parent == null ? value : Quaternion.Inverse(m_Parent.rotation) * value;
		}

		public Vector3 lossyScale => m_Parent == null ? m_LocalScale : Vector3.Scale(m_Parent.lossyScale, m_LocalScale);

		public Vector3 forward => rotation * Vector3.forward;
		#endregion

		#region Space conversions
		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 p = m_LocalPosition + m_LocalRotation * Vector3.Scale(m_LocalScale, position);
			return m_Parent == null ? p : m_Parent.TransformPoint(p);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 p = m_Parent == null ? position : m_Parent.InverseTransformPoint(position);
			return Divide(Quaternion.Inverse(m_LocalRotation) * (p - m_LocalPosition), m_LocalScale);
		}

		public Vector3 TransformDirection(Vector3 direction) => rotation * direction;

		/// <summary>Moves along the transform's own axes (Unity's default Space.Self).</summary>
		public void Translate(Vector3 translation)
		{
			position += TransformDirection(translation);
		}

		static Vector3 Divide(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x != 0f ? v.x / s.x : 0f, s.y != 0f ? v.y / s.y : 0f, s.z != 0f ? v.z / s.z : 0f);
		}
		#endregion

		#region Hierarchy
		public Transform parent
		{
			get => m_Parent;
			set => SetParent(value, true);
		}

		public void SetParent(Transform parent) => SetParent(parent, true);

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			if (parent == m_Parent) return;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			Attach(parent);
			if (worldPositionStays)
			{
				position = worldPos;
				rotation = worldRot;
				m_LocalScale = m_Parent == null ? worldScale : Divide(worldScale, m_Parent.lossyScale);
			}
			EngineLoop.RefreshTree(m_GameObject);
		}

		/// <summary>Moves this transform under parent (at the end of its children) without touching local values.</summary>
		internal void Attach(Transform parent)
		{
			SceneManagement.SceneData scene = m_GameObject.Root.m_Scene;
			if (m_Parent != null) m_Parent.m_Children.Remove(this);
			m_Parent = parent;
			if (parent != null) parent.m_Children.Add(this);
			else m_GameObject.m_Scene = scene;
		}

		public int childCount => m_Children.Count;

		/// <summary>
		/// An index out of range throws the list's ArgumentOutOfRangeException here, where Unity
		/// throws a UnityException saying the child is out of bounds.
		/// </summary>
		public Transform GetChild(int index) => m_Children[index];

		public bool IsChildOf(Transform parent)
		{
			for (Transform t = this; t != null; t = t.m_Parent)
				if (t == parent) return true;
			return false;
		}

		public void SetAsLastSibling()
		{
			// A root transform is left where it is, unlike Unity, which moves a root object to the
			// end of its scene's root order.
			if (m_Parent == null) return;
			m_Parent.m_Children.Remove(this);
			m_Parent.m_Children.Add(this);
		}
		#endregion
	}
}
