using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Queues messages and shows each one, once its delay is over, on a free slot of the scene's
	/// HUDNotificationQueue for its duration. Messages wait while no slot or no queue is there.
	/// </summary>
	public class NotificationProvider_Standard : NotificationProvider
	{
		private struct Message
		{
			public MessageType type;
			public float duration;
			public float delay;
		}

		private static readonly Dictionary<MessageType, string> messageLookup = new Dictionary<MessageType, string>() {
			{ MessageType.GameSaved, "Game Saved" },
			{ MessageType.AchievementUnlocked, "Achievement Unlocked" },
		};

		private static readonly Dictionary<MessageType, SpriteType> iconLookup = new Dictionary<MessageType, SpriteType>() {
			{ MessageType.GameSaved, SpriteType.Floppy },
		};

		private List<Message> messages = new List<Message>();
		private HUDNotificationQueue notificationQueue;
		/// <summary>
		/// Seconds left on each slot of the queue; a slot at zero or less is free.
		/// </summary>
		private float[] displayTimers;

		public NotificationProvider_Standard() : base()
		{
		}

		public override void EnqueueMessage( MessageType type, float duration, float delay = 0f )
		{
			messages.Add( new Message() { type = type, duration = duration, delay = delay } );
		}

		public override void m_Update()
		{
			// Unscaled time, so messages keep showing and hiding while the game is paused.
			float deltaTime = Time.unscaledDeltaTime;

			if (!notificationQueue)
			{
				notificationQueue = Object.FindObjectOfType<HUDNotificationQueue>();
				if (!notificationQueue)
					return;

				displayTimers = new float[notificationQueue.maxNotifications];
			}

			for (int i = 0; i < displayTimers.Length; i++)
			{
				if (displayTimers[i] <= 0f)
					continue;

				displayTimers[i] -= deltaTime;
				if (displayTimers[i] <= 0f)
					notificationQueue.HideMessage( i );
			}

			for (int m = 0; m < messages.Count; m++)
			{
				Message message = messages[m];
				message.delay -= deltaTime;
				messages[m] = message;
				if (message.delay > 0f)
					continue;

				int slot = FindFreeSlot();
				if (slot == -1)
					continue;

				Display( slot, message.type );
				displayTimers[slot] = message.duration;
				messages.RemoveAt( m-- );
			}
		}

		private int FindFreeSlot()
		{
			for (int i = 0; i < displayTimers.Length; i++)
			{
				if (displayTimers[i] <= 0f)
					return i;
			}
			return -1;
		}

		private void Display( int slot, MessageType type )
		{
			string text;
			if (!messageLookup.TryGetValue( type, out text ))
				text = type.ToString();

			SpriteType icon;
			if (iconLookup.TryGetValue( type, out icon ))
				notificationQueue.Display( slot, text, string.Empty, icon );
			else
				notificationQueue.Display( slot, text, string.Empty );
		}
	}
}
