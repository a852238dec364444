using System;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Game and menu input as events, sent with the handler itself as sender. Player,
	/// MenuNavigationHandler, HUDScores and the player select listen to them; a subclass reads a
	/// device and raises them.
	/// </summary>
	public abstract class InputHandler : MonoBehaviour
	{
		#region Public_Events
		public event EventHandler OnAttack, OnPowerAttack, OnSprint, OnJump, OnAbility, OnAlternateAction;
		public event EventHandler OnLeft, OnRight, OnUp, OnDown, OnConfirm, OnCancel, OnPageLeft, OnPageRight;
		public event EventHandler<EventArgs<Vector2>> OnMove;
		#endregion

		/// <summary>
		/// The buttons a device is read for. Pause raises no event of its own.
		/// </summary>
		internal enum Button
		{
			Left, Right, Up, Down,
			Attack, PowerAttack, Sprint, Jump, Ability, AlternateAction,
			Confirm, Cancel, PageLeft, PageRight,
			Pause
		}

		#region Fire_Methods
		protected void FireOnMove(Vector2 move)
		{
			OnMove.Fire(this, new EventArgs<Vector2>(move));
		}

		internal void FireOnButton(Button button)
		{
			EventHandler handler = null;
			switch (button)
			{
				case Button.Left: handler = OnLeft; break;
				case Button.Right: handler = OnRight; break;
				case Button.Up: handler = OnUp; break;
				case Button.Down: handler = OnDown; break;
				case Button.Attack: handler = OnAttack; break;
				case Button.PowerAttack: handler = OnPowerAttack; break;
				case Button.Sprint: handler = OnSprint; break;
				case Button.Jump: handler = OnJump; break;
				case Button.Ability: handler = OnAbility; break;
				case Button.AlternateAction: handler = OnAlternateAction; break;
				case Button.Confirm: handler = OnConfirm; break;
				case Button.Cancel: handler = OnCancel; break;
				case Button.PageLeft: handler = OnPageLeft; break;
				case Button.PageRight: handler = OnPageRight; break;
			}
			handler.Fire(this, EventArgs.Empty);
		}
		#endregion
	}
}
