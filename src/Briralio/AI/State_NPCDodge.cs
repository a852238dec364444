/*
 * Jumps an NPC horizontally away from its target and flips its sprite against the jump direction.
 * Once it has landed with the jump timer done, it may switch to Sprint as a counter.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_NPCDodge : State_NPCJump
    {
        private float counterChance01; // Decides when to counter

        public State_NPCDodge(float counterChance01, float speedMultiplier = 1f) : base(1f, Entity.AttackDirection.Behind, speedMultiplier)
        {
            this.counterChance01 = counterChance01;
        }

        public override void Enter(Actor owner)
        {
            base.Enter(owner);           
            owner.UpdateSpriteFlip(-Dir.x);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            // Every grounded frame after the timer rolls the counter chance again.
            if (npc && jumpTimer <= 0f && owner.IsGrounded && IsCounterAttack(npc))
            {
                owner.ChangeState(ActionType.Sprint);
            }
            else
            {
                base.Execute(owner, deltaTime);
            }
        }

        private bool IsCounterAttack(NPC npc)
        {
            // The chance is counterChance01 scaled by the higher confidence. For example, 0.5 with
            // confidences 0.2 and 0.8 gives 0.4.
            var chance = counterChance01 * Mathf.Max(npc.SprintConfidence01, npc.Confidence01);

            return Random.value <= chance;
        }

        protected override Vector2 GetJumpVector(Actor owner)
        {
            NPC npc = owner as NPC;
            if (!npc || !npc.Target)
            {
                return base.GetJumpVector(owner);
            }

            // Zeroing y after normalizing keeps only the x part, so the vector is shorter than 1
            // when the target is offset vertically.
            var dir = (owner.Position - npc.Target.Position).normalized;
            dir.y = 0f;

            return dir;
        }
    }
}
