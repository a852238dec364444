// Stand-in for UnityEngine.Renderer, SpriteRenderer and SpriteMask: they draw nothing and keep what the game sets
// (sprite, colour, flips, material, sorting layer and order). Sorting layers get ids by name ("Default" is 0).
// A renderer is visible while it is enabled, active and its bounds lie in the view of an enabled camera.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		static readonly List<string> s_SortingLayers = new List<string> { "Default" };

		Material m_Material;
		int m_SortingLayerID;

		public bool enabled { get; set; } = true;

		public int sortingOrder { get; set; }

		public int sortingLayerID
		{
			get => m_SortingLayerID;
			set => m_SortingLayerID = value;
		}

		public string sortingLayerName
		{
			get => m_SortingLayerID >= 0 && m_SortingLayerID < s_SortingLayers.Count ? s_SortingLayers[m_SortingLayerID] : "";
			set
			{
				if (!s_SortingLayers.Contains(value)) s_SortingLayers.Add(value);
				m_SortingLayerID = s_SortingLayers.IndexOf(value);
			}
		}

		public Material material
		{
			get => m_Material ? m_Material : (m_Material = new Material());
			set => m_Material = value;
		}

		/// <summary>The same material: the stand-in makes no per-renderer copy when material is read.</summary>
		public Material sharedMaterial => material;

		public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);

		public bool isVisible
		{
			get
			{
				if (!enabled || !gameObject.activeInHierarchy) return false;
				foreach (Camera c in FindObjectsOfType<Camera>())
					if (c.enabled && GeometryUtility.TestPlanesAABB(GeometryUtility.CalculateFrustumPlanes(c), bounds)) return true;
				return false;
			}
		}
	}

	public sealed class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public bool flipX { get; set; }
		public bool flipY { get; set; }

		/// <summary>The sprite's box, flipped and scaled with the transform, at its position.</summary>
		public override Bounds bounds
		{
			get
			{
				if (sprite == null) return base.bounds;
				Bounds local = sprite.bounds;
				Vector3 scale = transform.lossyScale;
				Vector3 c = local.center, s = local.size;
				var center = new Vector3(c.x * scale.x * (flipX ? -1f : 1f), c.y * scale.y * (flipY ? -1f : 1f), c.z * scale.z);
				return new Bounds(transform.position + center, new Vector3(Mathf.Abs(s.x * scale.x), Mathf.Abs(s.y * scale.y), Mathf.Abs(s.z * scale.z)));
			}
		}
	}

	public sealed class SpriteMask : Renderer
	{
		public int backSortingOrder { get; set; }
		public int frontSortingOrder { get; set; }
	}
}
