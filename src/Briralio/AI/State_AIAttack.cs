using Common;

namespace Briralio.AI
{
	/// <summary>
	/// The attack of a computer-controlled actor; the same phases as State_Attack.
	/// </summary>
	public class State_AIAttack<T> : State_Attack where T : Actor
	{
		public State_AIAttack(Actor a, Entity.AttackDirection dir) : base(a, dir) { }
	}
}
