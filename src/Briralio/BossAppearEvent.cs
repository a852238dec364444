namespace Briralio
{
	/// <summary>
	/// Shows (or hides) the health bar of a boss.
	/// </summary>
	public class BossAppearEvent : GameEvent
	{
		public Actor Boss { get; private set; }
		public bool ShouldAppear { get; private set; }

		public BossAppearEvent(object sender, Actor boss, bool shouldAppear, float delay = 0f) : base(sender, delay)
		{
			Boss = boss;
			ShouldAppear = shouldAppear;
		}
	}
}
