/*
 * Jumps at least MIN_POUND_HEIGHT high. Once the actor is airborne with a jump offset of at least
 * that height and is near its target, it switches to GroundPound; otherwise it runs the base NPC
 * jump logic.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_GroundPoundJump : State_NPCJump
    {
        private const float MIN_POUND_HEIGHT = 1.5f;
        private const float NEAR_RANGE_MULTIPLIER = 1f;

        public State_GroundPoundJump() : base(NEAR_RANGE_MULTIPLIER, Entity.AttackDirection.None, 1f)
        {
        }

        public override void Enter(Actor owner)
        {
            jumpTimer = 0.1f;

            // Takes the larger of 1.5 and the actor's own jump height, so an actor with jump
            // height 1 still rises 1.5 and can reach the pound threshold.
            owner.Jump(Mathf.Max(MIN_POUND_HEIGHT, owner.JumpHeight));
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            if (npc && !npc.IsGrounded && npc.GetYOffset(OffsetType.Jump) >= MIN_POUND_HEIGHT && npc.Target && npc.IsNear(npc.Target))
            {
                owner.ChangeState(ActionType.GroundPound);
            }
            else
            {
                base.Execute(owner, deltaTime);
            }
        }
    }
}
