using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Drives a fixed set of notification slots by index. Valid indices run from 0 to
	/// maxNotifications - 1.
	/// </summary>
	public class HUDNotificationQueue : MonoBehaviour
	{
		/// <summary>
		/// The notification.
		/// </summary>
		[SerializeField] private HUDNotification[] notifications;

		/// <summary>
		/// The icon database.
		/// </summary>
		private SpriteTypeDictionaryDatabase iconDatabase;


		void Awake ()
		{
			maxNotifications = notifications.Length;
		}

		void OnDestroy ()
		{
		}


		/// <summary>
		/// Update this instance.
		/// </summary>
		void Update ()
		{
			// Unscaled time keeps notifications updating while the time scale is zero.
			for (int i = notifications.Length - 1; i >= 0; i--)
			{
				notifications[i].m_Update(Time.unscaledDeltaTime);
			}
		}


		/// <summary>
		/// Display the specified i and s.
		/// </summary>
		/// <param name="i">The index.</param>
		/// <param name="s">S.</param>
		public void Display (int i, string s, string sub)
		{
			notifications[i].Display(s, sub);
		}

		/// <summary>
		/// Display the specified i, s and icon.
		/// </summary>
		/// <param name="i">The index.</param>
		/// <param name="s">S.</param>
		/// <param name="icon">Icon.</param>
		public void Display (int i, string s, string sub, SpriteType icon)
		{
			// The first icon display loads the sprite database, so a "Sprites" asset must exist in
			// a Resources folder.
			Sprite spriteIcon = IconDatabase.GetElementAt(icon);
			notifications[i].Display(s, sub, spriteIcon);
		}

		/// <summary>
		/// Hides the message.
		/// </summary>
		public void HideMessage ()
		{
			for (int i = notifications.Length - 1; i >= 0; i--)
			{
				notifications[i].HideMessage();
			}
		}

		/// <summary>
		/// Hides the message at index.
		/// </summary>
		/// <param name="i">The index.</param>
		public void HideMessage (int i)
		{
			notifications[i].HideMessage();
		}

		/// <summary>
		/// Gets the current alpha.
		/// </summary>
		/// <returns>The current alpha.</returns>
		private float GetCurrentAlpha (int index)
		{
			return notifications[index].CurrentAlpha;
		}


		/// <summary>
		/// Gets the icon database.
		/// </summary>
		/// <value>The icon database.</value>
		private SpriteTypeDictionaryDatabase IconDatabase
		{
			get
			{
				// Unity's overloaded null check also triggers a reload once the loaded asset has
				// been destroyed.
				if (!iconDatabase)
				{
					iconDatabase = Resources.Load<SpriteTypeDictionaryDatabase>("Sprites");
				}
				return iconDatabase;
			}
		}

		public int maxNotifications { get; private set; }
	}
}
