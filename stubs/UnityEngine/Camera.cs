// Stand-in for UnityEngine.Camera: an orthographic camera looking along +z from its transform's position (rotation
// is not taken into account). Viewport, screen and world points convert through orthographicSize, aspect (Screen's
// width over height unless set) and Screen's size. It draws nothing.
namespace UnityEngine
{
	public sealed class Camera : Behaviour
	{
		internal const float FAR_CLIP_PLANE = 1000f;

		float m_Aspect;
		bool m_AspectSet;

		/// <summary>The first enabled camera tagged "MainCamera" in an active object.</summary>
		public static Camera main
		{
			get
			{
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && c.CompareTag("MainCamera")) return c;
				return null;
			}
		}

		public bool orthographic { get; set; } = true;
		public float orthographicSize { get; set; } = 5f;
		public float nearClipPlane { get; set; } = 0.3f;
		public Color backgroundColor { get; set; } = new Color(0.192156866f, 0.3019608f, 0.4745098f, 0f);

		public float aspect
		{
			get => m_AspectSet ? m_Aspect : (float)Screen.width / Screen.height;
			set
			{
				m_Aspect = value;
				m_AspectSet = true;
			}
		}

		internal float HalfWidth => orthographicSize * aspect;

		public Vector3 ViewportToWorldPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3(p.x + (position.x - 0.5f) * 2f * HalfWidth, p.y + (position.y - 0.5f) * 2f * orthographicSize, p.z + position.z);
		}

		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Vector3 p = transform.position;
			return new Vector3((position.x - p.x) / (2f * HalfWidth) + 0.5f, (position.y - p.y) / (2f * orthographicSize) + 0.5f, position.z - p.z);
		}

		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			Vector3 v = WorldToViewportPoint(position);
			return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
		}
	}
}
