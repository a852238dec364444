using UnityEngine;

namespace Briralio
{
	public static class TransformExtensions
	{
		private const float SORTING_FUDGE = -1000f;

		/// <summary>
		/// Lower on screen draws in front: the order is the y position times -1000, as SortingOrder
		/// does.
		/// </summary>
		public static int CalculateSortingOrder(this Transform transform)
		{
			return Mathf.RoundToInt(transform.position.y * SORTING_FUDGE);
		}
	}
}
