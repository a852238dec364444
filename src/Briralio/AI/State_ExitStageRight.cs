/*
 * Steers the actor rightward each tick while pulling it toward a height 1.25 below the camera.
 * Sprinting and movement are cleared on entry, and attacks are reported as busy.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    /// <summary>
    /// sends Actor off screen to the right
    /// </summary>
	public class State_ExitStageRight : State<ActionType, Actor>
	{
        private const float EXIT_STAGE_Y_ADJUST = 1.25f;

		public State_ExitStageRight()
		{
		}

		public override void Enter(Actor owner)
		{
            owner.UpdateSprintState(false);
            owner.UpdateDesiredMoveDirection(Vector2.zero);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // dy is the vertical gap to that height. With camera y 5 and actor y 3, dy is 0.75, so
            // the actor moves along (1, 0.75), drifting up as it heads right.
            float dy = GameCamera.Position.y - EXIT_STAGE_Y_ADJUST - owner.Position.y;
            Vector2 dir = Vector2.right + Vector2.up * dy;

            owner.UpdateDesiredMoveDirection(dir);
            owner.UpdateSpriteFlip(dir.x);
        }

        public override void Exit(Actor owner)
        {
        }

        public override bool IsAttackBusy => true;
    }
}
