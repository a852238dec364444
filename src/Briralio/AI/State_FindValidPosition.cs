using UnityEngine;
using Common;

namespace Briralio.AI
{
    /// <summary>
    /// Finds an unoccupied platform. Called once the Actor has been thrown off the cliff and is flashing.
    /// </summary>
	public class State_FindValidPosition : State<ActionType, Actor>
	{

        public State_FindValidPosition()
		{
		}

		public override void Enter(Actor owner)
		{
		}

        public override void Execute(Actor owner, float deltaTime)
        {
            // Keeps moving while any ledge lies within the collider's diagonal, weaving vertically
            // between -1 and 1 until the spot is clear.
            if (Physics2D.OverlapCircle(owner.Position, owner.m_Collider.bounds.size.magnitude, Masks.Ledge))
            {
                // if there's a ledge, try out a different direction
                Vector2 force = new Vector2(1, 2 * Mathf.PingPong(Time.time * 10, 1) - 1);

                owner.SetMoveVector(force, owner.SprintSpeed);
            }
            else
            {
                owner.ChangeState(ActionType.Revive);
            }
        }

        public override void Exit(Actor owner)
        {
            // Assumes lastHitCliff is set; it is released on exit so the cliff no longer tracks
            // this actor.
            owner.lastHitCliff.Exit(owner);
            owner.lastHitCliff = null;
        }

        public override bool IsAttackBusy => true;
        public override bool IsMoveBusy => true;
        public override bool IsVulnerable => false;
        public override bool IsVulnerableToSpecials => false;
    }
}
