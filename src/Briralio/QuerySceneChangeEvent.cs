namespace Briralio
{
	/// <summary>
	/// Asks SceneManager to change scene.
	/// </summary>
	public class QuerySceneChangeEvent : GameEvent
	{
		public SceneID TargetSceneID { get; private set; }

		public QuerySceneChangeEvent(object sender, SceneID target, float delay = 0f) : base(sender, delay)
		{
			TargetSceneID = target;
		}
	}
}
