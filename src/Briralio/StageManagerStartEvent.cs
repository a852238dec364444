namespace Briralio
{
	/// <summary>
	/// The stage settings of a newly loaded stage are in place.
	/// </summary>
	public class StageManagerStartEvent : GameEvent
	{
		public StageManagerStartEvent(object sender, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
