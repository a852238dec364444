/*
 * Moves an NPC away from its target for a random time while the target stays vulnerable and the
 * NPC stays in view. Enter picks the duration between the constructor's min and max. Each Execute
 * steers opposite the target and switches to JumpBack when the front scan hits something.
 * Avoidance ends in the default state once the timer runs out.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_Avoid : Common.State<ActionType, Actor>
    {
        private float avoidTimer;
        private float minAvoidTime;
        private float maxAvoidTime;

        private const float MIN_AVOID_TIME = .5f;
        private const float MAX_AVOID_TIME = 1f;

        public State_Avoid(float min = MIN_AVOID_TIME, float max = MAX_AVOID_TIME)
        {
            minAvoidTime = min;
            maxAvoidTime = max;
        }

        public override void Enter(Actor owner)
        {
            avoidTimer = Random.Range(minAvoidTime, maxAvoidTime);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            // Losing any one condition ends avoidance at once: no NPC, out of view, no target, or
            // a target no longer vulnerable.
            if (!npc || !npc.IsInView || !npc.Target || !npc.Target.IsInVulnerableState())
            {
                owner.RevertToDefaultState();
                return;
            }

            Debug.DrawLine(npc.Position, npc.TargetPosition, Color.yellow);

            // Get Target pos despite height
            npc.AcquireTargetRelativePosition();

            var dist = npc.TargetPosition - npc.Position;

            npc.FaceTarget();

            dist.y = 0f;
            dist.y += GameCamera.Position.y + npc.Position.y;

            npc.UpdateDesiredMoveDirection(-dist);

            if(npc.FrontScanTarget(out npc.damageInfo.hit))
            {
                npc.ChangeState(ActionType.JumpBack);
                return;
            }                     

            if (avoidTimer <= 0f)
            {
                npc.RevertToDefaultState();
            }
            else
            {
                // When dist (with its altered y) is longer than the queue distance, the timer
                // drops by twice deltaTime per frame. With a 1 second timer, that means about 0.5
                // seconds of real time.
                if (dist.sqrMagnitude > npc.QueueDistanceSquared)
                {
                    avoidTimer -= deltaTime;
                }

                avoidTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
        }
    }
}
