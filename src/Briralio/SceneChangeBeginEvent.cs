namespace Briralio
{
	/// <summary>
	/// A scene change has started.
	/// </summary>
	public class SceneChangeBeginEvent : GameEvent
	{
		public SceneChangeBeginEvent(object sender, SceneID target, float delay = 0f) : base(sender, delay)
		{
		}
	}
}
