using Common;
using UnityEngine;
using UnityEngine.Profiling;
namespace Briralio.AI
{
    /// <summary>
    /// Approach that hesitates first (0.5 s by default) and then runs the cautious go-state, which
    /// can branch into Avoid.
    /// </summary>
    public class State_CautiousApproach : State_Approach
    {
        public State_CautiousApproach(Actor a, float avoidChance01, float hesitateDuration = 0.5f)
        {
            SetupSubFSM(a, avoidChance01, hesitateDuration);
        }

        private void SetupSubFSM(Actor a, float avoidChance01, float hesitateDuration)
        {
            subFSM = new StateMachine<ApproachState, Actor>(a);
            subFSM.AddState(ApproachState.Hesitate, new Approach_Hesitate(hesitateDuration));
            subFSM.AddState(ApproachState.Approach, new CautiousApproach_Go(avoidChance01));
            // Hesitate is the default, so every entry begins with a pause before moving.
            subFSM.SetDefaultState(ApproachState.Hesitate);
        }
    }

    // NOTE - this state is super confusing. The branches controlling the sprint need to be restructured and made less reliant on coupled variables.
    internal class CautiousApproach_Go : Approach_Go
    {
        private float avoidChance01;

        public CautiousApproach_Go(float avoidChance01) : base()
        {
            this.avoidChance01 = avoidChance01;
        }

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

            // Player is busy with another attack, go to queue state.
            if (!npc.Target.HasFreeAttackerSide() && !npc.Target.HasAttacker(npc))
            {
                npc.ChangeState(ActionType.Queueing);
                return;
            }

            npc.AcquireTargetRelativePosition();
            var dirToTarget = npc.TargetPosition - npc.Position;
            // The vertical component is replaced by a sine of the target's world y scaled by
            // CloseBuffer, which gives a wobble instead of a straight line. For example, with y =
            // 0 the vertical input is 0.
            dirToTarget.y = Mathf.Sin(npc.Target.Position.y) * npc.CloseBuffer;
            npc.UpdateDesiredMoveDirection(dirToTarget);

            npc.FaceTarget();
            // Squared comparison against QueueDistanceSquared avoids a square root.
            if (dirToTarget.sqrMagnitude <= npc.QueueDistanceSquared)
            {
                // Player is busy, this enemy will queue beside them (if possible).
                if (npc.Target.IsAttackBusy || npc.Target.IsMoveBusy || Random.value >= avoidChance01)
                {
                    npc.ChangeState(ActionType.Pursue);
                }
                else
                {
                    npc.ChangeState(ActionType.Avoid);
                }
                return;
            }
            else
            {
                //NOTE - uninterruptable here, but interruptable below.
                if (npc.IsOnDesiredSide(npc.Target, npc.attackSide))
                {
                    if (Mathf.Abs(npc.Target.Position.x - npc.Position.x) > npc.MinSprintDistance && npc.FrontScanTarget(out npc.damageInfo.hit, MAX_SPRINT_RANGE_MULTIPLIER))
                    {
                        npc.AccumulateSprintDesire(deltaTime);
                    }
                }
                else
                {
                    npc.AccumulateSprintDesire(deltaTime);

                    //NOTE - ok that's twice lol
                    if(npc.FrontScanTarget(out npc.damageInfo.hit, MAX_SPRINT_RANGE_MULTIPLIER))
                    {
                        npc.AccumulateSprintDesire(deltaTime);
                    }
                }
            }

            // Has sprint buildup.
            if (npc.HasRequiredSprintBuildup())
            {
                npc.ResetConfidence();
                //NOTE - not sure if rrolling patience is the ideal here. The the actual math seems consistent with the intended behaviour, but a separate roll assures more randomness on state entry.
                //      - however, this might make the rolls too random? investigate at a later stage

                npc.RerollPatienceModifier();
                npc.ChangeState(ActionType.Sprint);
                return;
            }
        }
    }
}
