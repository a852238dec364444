/*
 * Keeps an NPC hovering near a vulnerable target while it waits to attack. Each frame it adds up
 * several pulls: toward the target's relative position, horizontally toward the camera side, a
 * random drift, away when too close, and toward the camera when out of view. It then claims the
 * nearest attack side. It reverts to the default state when the target has a free side or already
 * lists this NPC as an attacker.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_Queueing : State_Idle
    {
        private Vector2 randomDirection;
        private float randomTimer;

        public override void Enter(Actor owner)
        {
            randomDirection = Random.insideUnitCircle;
            // Each drift lasts 0 to 1 second before a new random direction is picked.
            randomTimer = Random.value;

            NPC npc = owner as NPC;
            if (!npc)
            {
                return;
            }

            npc.ResetConfidence();
            npc.ClearTargetRegistry();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            NPC npc = owner as NPC;
            if (!npc || !npc.Target || !npc.Target.IsInVulnerableState())
            {
                owner.RevertToDefaultState();
                return;
            }

            // Get Target pos despite height
            npc.AcquireTargetRelativePosition();

            Vector2 dist = npc.TargetPosition - npc.Position;
            Vector2 relativeDist = npc.Target.Position - npc.Position;

            npc.FaceTarget();

            Vector2 vecToChase = dist;

            Vector2 vecToCamera = GameCamera.Position - npc.Target.Position;
            // Only the horizontal direction to the camera counts, normalized to length 1.
            vecToCamera.y = 0f;
            vecToCamera.Normalize();

            vecToChase += vecToCamera;

            vecToChase += randomDirection;             

            // Half of the squared queue distance is about 0.71 of the linear distance. For
            // example, a queue distance of 2 pushes away below about 1.41.
            if (dist.sqrMagnitude < npc.QueueDistanceSquared * 0.5f)
            {
                vecToChase += -relativeDist;
            }

            if (!npc.IsInView)
            {
                vecToChase += GameCamera.Position - npc.Position; // long story short, keep chasing
            }

            npc.UpdateDesiredMoveDirection(vecToChase);

            Debug.DrawLine(npc.Position, npc.Target.Position, Color.black);

            // Try close in on one side to attack.
            var closestPos = npc.Target.GetClosestAttackSide(npc.Position);
            npc.Target.SetAttacker(npc, closestPos);

            if (npc.Target.HasFreeAttackerSide() || npc.Target.HasAttacker(npc))
            {
                owner.RevertToDefaultState();
            }

            if (randomTimer <= 0f )
            {
                randomDirection = Random.insideUnitCircle;
                randomTimer = Random.value;
            }
            else
            {
                randomTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
        }
    }
}
