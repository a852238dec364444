namespace Briralio
{
	/// <summary>
	/// A scene change has finished on the scene at a build index.
	/// </summary>
	public class SceneChangeEndEvent : GameEvent
	{
		public int SceneIndex { get; private set; }

		public SceneChangeEndEvent(object sender, int sceneIndex, float delay = 0f) : base(sender, delay)
		{
			SceneIndex = sceneIndex;
		}
	}
}
