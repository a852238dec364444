namespace Briralio
{
	/// <summary>
	/// On-screen notifications service. The bare class is the no-op provider: messages are dropped.
	/// </summary>
	public class NotificationProvider : Service
	{
		public NotificationProvider() : base()
		{
		}

		public override void Cleanup() {}

		public virtual void m_Update() {}

		public virtual void EnqueueMessage( MessageType type, float duration, float delay = 0f ) {}
	}
}
