using System.Collections.Generic;

namespace Briralio
{
	/// <summary>
	/// Stack of delegate states. Only the top state updates; a state pushed above another pauses
	/// it until popped. Pushing calls the new state's enter, popping calls the popped state's exit.
	/// </summary>
	public class FSM<T>
	{
		private Stack<FSMState<T>> states = new Stack<FSMState<T>>();

		public int StateCount { get { return states.Count; } }

		public void PushState(FSMState<T> state)
		{
			states.Push(state);

			if(state.enter != null)
				state.enter();
		}

		public void PopState()
		{
			PopState(1);
		}

		public void PopState(int count)
		{
			for(int i = 0; i < count && states.Count > 0; i++)
			{
				FSMState<T> state = states.Pop();

				if(state.exit != null)
					state.exit();
			}
		}

		/// <summary>
		/// The top state, or null when empty.
		/// </summary>
		public FSMState<T> Peek()
		{
			return states.Count > 0 ? states.Peek() : null;
		}

		public void m_Update(T arg)
		{
			if(states.Count > 0 && states.Peek().update != null)
				states.Peek().update(arg);
		}
	}
}
