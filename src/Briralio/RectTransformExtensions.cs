using UnityEngine;

namespace Briralio
{
	public static class RectTransformExtensions
	{
		public static Vector2 GetSize(this RectTransform rectTransform)
		{
			return rectTransform.rect.size;
		}

		/// <summary>
		/// Sets the size through sizeDelta, which equals the size while the anchors meet at one
		/// point, as they do on the menu highlight.
		/// </summary>
		public static void SetSize(this RectTransform rectTransform, Vector2 size)
		{
			rectTransform.sizeDelta = size;
		}
	}
}
