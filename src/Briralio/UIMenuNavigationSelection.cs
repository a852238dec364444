using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	/// <summary>
	/// Highlight frame that MenuNavigationHandler moves onto the selected Selectable. Its images
	/// show while the component is enabled.
	/// </summary>
	public class UIMenuNavigationSelection : MonoBehaviour
	{
		public RectTransform m_RectTransform { get; private set; }

		private MenuNavigationHandler owner;

		void Awake ()
		{
			m_RectTransform = GetComponent<RectTransform>();
		}

		void OnEnable ()
		{
			SetImagesEnabled(true);
		}

		void OnDisable ()
		{
			SetImagesEnabled(false);
		}

		public void AssignOwner (MenuNavigationHandler owner)
		{
			this.owner = owner;
		}

		private void SetImagesEnabled (bool value)
		{
			Image[] images = GetComponentsInChildren<Image>();
			for (int i = 0; i < images.Length; i++)
			{
				images[i].enabled = value;
			}
		}
	}
}
