using Common;
using UnityEngine;

namespace Briralio.AI
{
	/// <summary>
	/// Close-range pursuit that steers onto the chosen side of the target and tries melee attacks
	/// there.
	/// </summary>
	public class State_DemoPlayerPursue : State_Idle
	{
		Vector2 targetDirection;

		int attackSide;

		const float CLOSE_BUFFER = 0.5f; 

		public State_DemoPlayerPursue() { }

		public override void Enter(Actor owner)
		{
			// Alternates the side between 1 and -1 on each entry; the first entry picks 1.
			this.attackSide = this.attackSide == 1 ? -1 : 1;
		}

		public override void Execute(Actor owner, float deltaTime)
		{
			DemoPlayer n = owner as DemoPlayer;

			if (!n)
				return;

			if (!n.Target || !n.Target.IsInVulnerableState())
			{
				n.RevertToDefaultState(false);
				return;
			}

			n.UpdateSpriteFlip(n.DesiredMoveDirection.x);
			Vector2 dir = n.TargetPosition - n.Position;

			if (Mathf.Abs(dir.x) <= float.Epsilon)
			{
				dir.x = 0;
			}

			// When within CLOSE_BUFFER, pushes vertically away from the target's row to avoid
			// overlapping it.
			if (n.IsNear(n.Target, CLOSE_BUFFER))
			{
				if (n.Position.y >= n.TargetPosition.y)
					dir.y++;
				else
					dir.y--;
			}

			// Lerp by deltaTime smooths steering; at 60 fps each frame moves about 1/60 of the way
			// toward dir.
			targetDirection = Vector2.Lerp(targetDirection, dir, deltaTime);

			n.UpdateDesiredMoveDirection(targetDirection);

			if (!IsInPursueRange(n))
			{
				n.RevertToDefaultState(false);
				return;
			}
			
			Debug.DrawLine(n.Position, n.TargetPosition, Color.red);

			n.AcquireTargetRelativePosition();

			if (n.IsOnDesiredSide(n.Target, attackSide))
			{
				// Melee is only checked once standing on the chosen side.
				n.CheckForMeleeAttack(deltaTime);
			}
		}

		public override void Exit(Actor owner)
		{
		}

		/// <summary>
		/// Steps curr toward targ by accel and clamps instead of overshooting: 0 toward 1 with
		/// accel 0.3 gives 0.3.
		/// </summary>
		protected float MoveToward(float curr, float targ, float accel)
		{
			if (curr == targ) return curr;
			float dir = Mathf.Sign(targ - curr);
			curr += accel * dir;
			return (Mathf.Sign(curr - targ) != dir) ? curr : targ;
		}

		private bool IsInPursueRange(DemoPlayer npc)
		{
			if (!npc.Target || !npc.Target.IsInVulnerableState())
				return false;

			return npc.IsNear(npc.Target, npc.GetAttackRange(npc.Target, Entity.AttackDirection.Front, 2f));
		}
	}

}
