using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	public class HUDPageDisplay : MonoBehaviour
	{
		/// <summary>
		/// My text.
		/// </summary>
		[SerializeField] private Text myText;

		/// <summary>
		/// The page markers being built.
		/// </summary>
		private string pageMarkers;

		/// <summary>
		/// Orange hexadecimal.
		/// </summary>
		private const string ORANGE_HEXADECIMAL = "FF9900";

		/// <summary>
		/// The page char.
		/// </summary>
		private const string PAGE_CHAR = " • ";

		/// <summary>
		/// The page selected char.
		/// </summary>
		private const string PAGE_SELECTED_CHAR = " <color=#FF9900>*</color> ";


		void Awake ()
		{
		}


		/// <summary>
		/// Updates the display.
		/// </summary>
		/// <param name="currentPage">Current page.</param>
		/// <param name="pageCount">Page count.</param>
		internal void UpdateDisplay (int currentPage, int pageCount)
		{
			// Builds one marker per page, with the current page starred in orange. Example:
			// currentPage 1 of 3 gives " • ", the starred marker, then " • ". A page count of 0
			// clears the text. An out-of-range page highlights nothing.
			pageMarkers = string.Empty;

			for (int i = 0; i < pageCount; i++)
			{
				pageMarkers += (i == currentPage) ? PAGE_SELECTED_CHAR : PAGE_CHAR;
			}

			myText.text = pageMarkers;
		}

		void OnDisable ()
		{
		}
	}
}
