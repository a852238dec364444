namespace Briralio
{
	/// <summary>
	/// The final boss took its fatal hit.
	/// </summary>
	public class FinalBossDefeatedEvent : GameEvent
	{
		public FinalBossDefeatedEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
