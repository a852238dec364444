// Stand-in for UnityEngine.Sprite: blank art with a name and a size. A placeholder (new, or by name from
// Resources.Load) is 100x100 pixels at 100 pixels a unit, pivot in the middle; Sprite.Create gives the rect asked for.
namespace UnityEngine
{
	public sealed class Sprite : Object
	{
		Texture2D m_Texture;
		Rect m_Rect = new Rect(0f, 0f, 100f, 100f);
		Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		float m_PixelsPerUnit = 100f;

		/// <summary>A blank placeholder sprite.</summary>
		public Sprite() { }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
		{
			return new Sprite { m_Texture = texture, m_Rect = rect, m_Pivot = pivot, m_PixelsPerUnit = pixelsPerUnit };
		}

		public Texture2D texture => m_Texture ? m_Texture : (m_Texture = new Texture2D((int)m_Rect.width, (int)m_Rect.height, TextureFormat.ARGB32, false));

		/// <summary>The box in local units around the pivot.</summary>
		public Bounds bounds
		{
			get
			{
				var size = new Vector3(m_Rect.width / m_PixelsPerUnit, m_Rect.height / m_PixelsPerUnit, 0f);
				return new Bounds(new Vector3((0.5f - m_Pivot.x) * size.x, (0.5f - m_Pivot.y) * size.y, 0f), size);
			}
		}
	}
}
