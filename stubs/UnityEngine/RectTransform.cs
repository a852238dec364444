// Stand-in for UnityEngine.RectTransform: a Transform with a pivot and a size (sizeDelta); rect is the size
// placed around the pivot, in local space.
namespace UnityEngine
{
	public sealed class RectTransform : Transform
	{
		internal Vector2 m_Pivot = new Vector2(0.5f, 0.5f);
		internal Vector2 m_SizeDelta = new Vector2(100f, 100f);

		public Vector2 pivot
		{
			get => m_Pivot;
			set => m_Pivot = value;
		}

		public Vector2 sizeDelta
		{
			get => m_SizeDelta;
			set => m_SizeDelta = value;
		}

		public Rect rect => new Rect(-m_Pivot.x * m_SizeDelta.x, -m_Pivot.y * m_SizeDelta.y, m_SizeDelta.x, m_SizeDelta.y);
	}
}
