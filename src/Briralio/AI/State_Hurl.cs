namespace Briralio.AI
{
	/// <summary>
	/// A thrown or kicked prop flying forward: a lunge of the prop itself, hitting what it meets.
	/// </summary>
	public class State_Hurl : State_Lunge
	{
		public State_Hurl(Actor a, float heightMultiplier) : base(a, heightMultiplier) { }
	}
}
