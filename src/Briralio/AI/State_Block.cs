/*
 * Holds an actor still in a block for 0.4 seconds and fires the block event on entry, then returns
 * it to its default state. An NPC also has its confidence and sprint desire raised by their
 * maximum values. Attacks and movement count as busy throughout.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
	public class State_Block : State<ActionType, Actor>
	{
        private float timer;
        private const float BLOCK_DURATION = 0.4f;

        public State_Block()
        {
        }

        public override void Enter(Actor owner)
        {
            owner.UpdateDesiredMoveDirection(Vector2.zero);

            owner.FireOnBlockEvent();
            // The revert happens on the tick after the timer reaches zero or below, not on the
            // tick that crosses zero.
            timer = BLOCK_DURATION;

            // The cast gives null for any actor that is not an NPC, so only NPCs get the
            // confidence boosts.
            NPC npc = owner as NPC;
            if (npc)
            {
                npc.AccumulateConfidence(npc.MaxConfidence);
                npc.AccumulateSprintDesire(npc.MaxSprintConfidence);
            }
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (timer <= 0)
            {
                owner.RevertToDefaultState();
            }
            else
            {
                timer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
        }

        public override bool IsAttackBusy => true;

        public override bool IsMoveBusy => true;
	}
}
