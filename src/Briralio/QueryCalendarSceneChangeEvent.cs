namespace Briralio
{
	/// <summary>
	/// Asks the calendar to show, then to change scene after the scene query delay.
	/// </summary>
	public class QueryCalendarSceneChangeEvent : GameEvent
	{
		public SceneID TargetSceneID { get; private set; }
		public float SceneQueryDelay { get; private set; }

		public QueryCalendarSceneChangeEvent(object sender, SceneID target, float sceneQueryDelay, float delay = 0f) : base(sender, delay)
		{
			TargetSceneID = target;
			SceneQueryDelay = sceneQueryDelay;
		}
	}
}
