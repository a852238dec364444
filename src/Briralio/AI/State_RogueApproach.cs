using Common;
using UnityEngine;
using UnityEngine.Profiling;
namespace Briralio.AI
{
    /// <summary>
    /// Approach that hesitates 0.5 s, then uses the rogue go-state with obstacle steering and
    /// circling.
    /// </summary>
    public class State_RogueApproach : State_Approach
    {
        public State_RogueApproach(Actor a)
        {
            SetupSubFSM(a);
        }

        private void SetupSubFSM(Actor a)
        {
            subFSM = new StateMachine<ApproachState, Actor>(a);
            subFSM.AddState(ApproachState.Hesitate, new Approach_Hesitate(0.5f));
            subFSM.AddState(ApproachState.Approach, new RogueApproach_Go());
            subFSM.SetDefaultState(ApproachState.Hesitate);
        }
    }

    internal class RogueApproach_Go : Approach_Go
    {
        //NOTE - hardcoded value for now. It works pretty well tho.
        private const float RAYCAST_DIST = 0.1f;
        public RogueApproach_Go() : base()
        { }

        public override void Execute(Actor owner, float deltaTime)
        {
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

            npc.AcquireTargetRelativePosition();
            var dirToTarget = npc.Target.Position - npc.Position;
            // Movement aims at the attack point, while sprite flip uses the target's actual
            // position.
            var dirToPoint = npc.TargetPosition - npc.Position;

            // NOTE - experimenting with rogue rays being affected by obstructions here
            var hit = Physics2D.Raycast(npc.Position, dirToPoint, npc.GetHalfWidth() + RAYCAST_DIST, Masks.Obstruction);
            
            if (hit)
                dirToPoint += hit.normal;

            npc.UpdateDesiredMoveDirection(dirToPoint);
            npc.UpdateSpriteFlip(dirToTarget.x);

            // Circling is checked before sprint desire, so a visible rogue within queue distance
            // never sprints.
            if (HasCircleConditions(npc, dirToTarget.sqrMagnitude))
            {
                npc.ChangeState(ActionType.Circle);
                return;
            }

            //NOTE - Abs(x) thing works for now, but it would probably be more intelligent to scan for objects in the way instead
            // Has reached target.
            if (!npc.IsInView || Mathf.Sign(npc.Target.Position.x - npc.Position.x) != npc.attackSide || (Mathf.Abs(npc.Target.Position.x - npc.Position.x) > npc.MinSprintDistance && npc.FrontScanTarget(out npc.damageInfo.hit, MAX_SPRINT_RANGE_MULTIPLIER)))
            {
                Debug.DrawLine(npc.Position, npc.Position + 2f*Vector2.right * npc.attackSide, Color.blue);
                npc.AccumulateSprintDesire(deltaTime);
            }

            // Has sprint buildup.
            if (HasRequiredSprintBuildup(npc))
            {
                npc.ResetConfidence();
                //NOTE - not sure if rrolling patience is the ideal here. The the actual math seems consistent with the intended behaviour, but a separate roll assures more randomness on state entry.
                //                                  - however, this might make the rolls too random? investigate at a later stage
                npc.RerollPatienceModifier();
                npc.ChangeState(ActionType.Sprint);
                return;
            }

            // Melee is checked only when no state change happened this frame.
            npc.CheckForMeleeAttack(deltaTime);
        }

        private bool HasCircleConditions(NPC npc, float targetSqrDist)
        {
            // Circling requires being on-screen as well as within queue distance.
            return npc.IsInView && targetSqrDist <= npc.QueueDistanceSquared;
        }
    }
}
