using System;

namespace Briralio
{
	/// <summary>
	/// Base of every event sent through EventManager. DispatchTime is the time left before a queued
	/// event goes out, starting at the delay it was built with; EventID is its place in the queue.
	/// </summary>
	public abstract class GameEvent : IEvent
	{
		private static int lastQueueID;

		public string m_Name { get { return GetType().Name; } }
		public int EventID { get; private set; }
		public Type m_Type { get { return GetType(); } }
		public object Sender { get; private set; }
		public float DispatchTime { get; private set; }

		protected GameEvent(object sender, float delay = 0f)
		{
			Sender = sender;
			DispatchTime = delay;
		}

		public void IterateQueueID()
		{
			EventID = ++lastQueueID;
		}

		public void UpdateTime(float t)
		{
			DispatchTime -= t;
		}

		/// <summary>
		/// Called once as the event goes out to its listeners.
		/// </summary>
		public virtual void Triggered()
		{
		}

		/// <summary>
		/// Earlier dispatch first; events due at the same time keep the order they were queued in.
		/// </summary>
		public int CompareTo(IEvent other)
		{
			int result = DispatchTime.CompareTo(other.DispatchTime);
			return result != 0 ? result : EventID.CompareTo(other.EventID);
		}
	}
}
