using Common;

namespace Briralio.AI
{
	/// <summary>
	/// Combo window of a computer-controlled actor; subclasses chain attacks from Execute, and the
	/// base lets the window run out.
	/// </summary>
	public class State_AIComboWindow<T> : Attack_ComboWindow where T : Actor
	{
		public State_AIComboWindow(State_Attack parent) : base(parent) { }
	}
}
