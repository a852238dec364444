using Common;
using UnityEngine;
using UnityEngine.Profiling;
namespace Briralio.AI
{
    /// <summary>
    /// Mole pursuit with no timeout that queues when others also attack and can build toward
    /// sprint.
    /// </summary>
    public class State_MolePursue : State_Pursue
    {
        const float MAX_SPRINT_RANGE_MULTIPLIER = 10f;

        /// <summary>
        /// Passing 0 leaves the base maxDuration null, so there is no time limit.
        /// </summary>
        public State_MolePursue() : base(0f)
        { }

        public override void Enter(Actor owner)
        {
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            var npc = owner as NPC;
            if (!npc)
                return;

            // Target is no longer valid.
            if (!npc.Target || !npc.Target.IsInVulnerableState())
            {
                fsm.RevertToDefaultState();
                return;
            }

            // Instructed to mass attack compared to circle behaviour.
            if (npc.Target.IsBeingTargeted())
            {
                // Queue unless this mole is the only registered attacker; it unregisters itself
                // first so it frees a slot.
                if(!npc.Target.HasAttacker(npc) || npc.Target.AttackerCount > 1)
                {
                    npc.Target.ClearAttacker(npc);
                    fsm.ChangeState(ActionType.Queueing);
                    return;
                }
            }

            npc.FaceTarget();
            var dirToTarget = npc.TargetPosition - npc.Position;

            // Else go towards target in a direct line.
            if (npc.IsNear(npc.Target, npc.CloseBuffer))
            {
                // When within CloseBuffer, the mole offsets by one unit vertically away from the
                // target so it does not overlap.
                if(npc.Position.y >= npc.TargetPosition.y)
                {
                    npc.UpdateDesiredMoveDirection(new Vector2(dirToTarget.x, dirToTarget.y+1));
                }
                else
                {
                    npc.UpdateDesiredMoveDirection(new Vector2(dirToTarget.x, dirToTarget.y-1));
                }
            }
            else
            {
                npc.UpdateDesiredMoveDirection(dirToTarget);
            }
            
            // Leaving pursue range reverts immediately, with no exit grace timer as in the base
            // state.
            if (!IsInPursueRange(npc))
            {
                fsm.RevertToDefaultState();
                return;
            }
            else
            {
                Debug.DrawLine(npc.Position, npc.TargetPosition, Color.red);
                // The attack point is refreshed after this frame's move direction was already set.
                npc.AcquireTargetRelativePosition();
                if (npc.IsOnDesiredSide(npc.Target, npc.attackSide))
                {
                    npc.CheckForMeleeAttack(deltaTime);
                    // Desire builds only on the correct side, far enough away horizontally, and
                    // with a front scan hit.
                    if (Mathf.Abs(npc.Target.Position.x - npc.Position.x) > npc.MinSprintDistance && npc.FrontScanTarget(out npc.damageInfo.hit, MAX_SPRINT_RANGE_MULTIPLIER))
                    {
                        npc.AccumulateSprintDesire(deltaTime);
                    }
                }
            }


            // Has sprint buildup.
            //NOTE - Haven't fully figured out the weird rules for buildup to start collecting and subsequent management, but this frankenstein works well enough for now.
            if (npc.HasRequiredSprintBuildup())
            {
                npc.ResetConfidence();
                //NOTE - not sure if rerolling patience is the ideal here. The the actual math seems consistent with the intended behaviour, but a separate roll assures more randomness on state entry.
                //                                  - however, this might make the rolls too random? investigate at a later stage
                npc.RerollPatienceModifier();
                fsm.ChangeState(ActionType.Sprint);
                return;
            }
        }

        public override void Exit(Actor owner)
        { }

        bool IsInPursueRange(NPC npc)
        {
            if (!npc.Target)
                return false;

            return npc.IsNear(npc.Target, npc.GetAttackRange(npc.Target, Entity.AttackDirection.Front, 2f));
        }
    }
}
