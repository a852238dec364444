using System;

namespace Briralio
{
	/// <summary>
	/// A state of FSM: an update called each step while the state is on top, and optional enter and
	/// exit calls for when it is pushed and popped.
	/// </summary>
	public class FSMState<T>
	{
		internal Action<T> update;
		internal Action enter;
		internal Action exit;

		public FSMState(Action<T> update, Action enter = null, Action exit = null)
		{
			this.update = update;
			this.enter = enter;
			this.exit = exit;
		}
	}
}
