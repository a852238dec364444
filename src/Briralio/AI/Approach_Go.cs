//Briralio.AI.Approach_Go
using Briralio;
using Common;
using UnityEngine;
using UnityEngine.Profiling;

namespace Briralio.AI
{
    /// <summary>
    /// Sub-state of an approach machine that steers the NPC toward its attack point, hands off to
    /// Queueing, Pursue or Sprint, and falls back to the default state when the target is gone.
    /// </summary>
    internal class Approach_Go : State<ApproachState, Actor>
    {
        /// <summary>
        /// Multiplier passed to FrontScanTarget, so the forward scan for sprinting reaches further
        /// than a normal scan.
        /// </summary>
        protected const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;

        public Approach_Go() { }

        public override void Enter(Actor owner)
        {  }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Only NPCs carry a target and sprint desire; any other actor is sent back to its
            // default state.
            var npc = owner as NPC;
            if (!npc)
            {
                owner.RevertToDefaultState();
                return;
            }

            // Target is no longer valid.
            if (!npc.Target || !npc.Target.IsInVulnerableState())
            {
                npc.RevertToDefaultState();
                return;
            }

            // Player is busy with another attack, go to queue state.
            if (!npc.Target.HasFreeAttackerSide() && !npc.Target.HasAttacker(npc))
            {
                npc.ChangeState(ActionType.Queueing);
                return;
            }

            // Refresh the attack point before building the direction, otherwise the NPC steers
            // toward last frame's point.
            npc.AcquireTargetRelativePosition();
            var dirToTarget = npc.TargetPosition - npc.Position;
            npc.UpdateDesiredMoveDirection(dirToTarget);
            npc.FaceTarget();

            Debug.DrawLine(npc.Position, npc.Target.Position, new Color(1f, 0.5f, 0f));

            // In pursue range.
            if (IsInPursueRange(npc))
            {
                npc.ChangeState(ActionType.Pursue);
                return;
            }

            // If after 1) on the right side of the target or 2) too close to try and get there
            //NOTE - Abs(x) thing works for now, but it would probably be more intelligent to scan for objects in the way instead
            if (!npc.IsOnDesiredSide(npc.Target, npc.attackSide) || (Mathf.Abs(npc.Target.Position.x - npc.Position.x) > npc.MinSprintDistance && npc.FrontScanTarget(out npc.damageInfo.hit, MAX_SPRINT_RANGE_MULTIPLIER)))
            {
                Debug.DrawLine(npc.Position, npc.Position + 2f * Vector2.right * npc.attackSide, Color.blue);
                npc.AccumulateSprintDesire(deltaTime);
            }

            // Has sprint buildup.
            if (HasRequiredSprintBuildup(npc))
            {
                npc.ResetConfidence();
                //NOTE - not sure if rrolling patience is the ideal here. The the actual math seems consistent with the intended behaviour, but a separate roll assures more randomness on state entry.
                
                npc.RerollPatienceModifier();
                npc.ChangeState(ActionType.Sprint);
                return;
            }
        }

        public override void Exit(Actor owner)
        { }

        protected bool HasRequiredConfidence(NPC npc)
        {
            return npc.HasRequiredConfidence();
        }

        protected bool HasRequiredSprintBuildup(NPC npc)
        {
            return npc.HasRequiredSprintBuildup();
        }

        protected bool IsInPursueRange(NPC npc)
        {
            if (!npc.Target)
                return false;

            // Pursue range is the front attack range passed with a factor of 2.
            return npc.IsNear(npc.Target, npc.GetAttackRange(npc.Target, Entity.AttackDirection.Front, 2f));
        }
    }
}
