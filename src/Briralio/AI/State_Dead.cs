/*
 * Nothing here changes state. Each tick clears the actor's desired movement, and the state reports
 * the actor as busy and immune to attacks and specials.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Dead : State<ActionType, Actor>
	{
        public State_Dead()
		{
		}

		public override void Enter(Actor owner)
		{
		}

        public override void Execute(Actor owner, float deltaTime)
        {
            owner.UpdateDesiredMoveDirection(Vector2.zero);
        }

        public override void Exit(Actor owner)
        {
        }

        public override bool IsAttackBusy => true;

        public override bool IsMoveBusy => true;

        public override bool IsVulnerable => false;

        public override bool IsVulnerableToSpecials => false;
	}
}
