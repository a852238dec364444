/*
 * Moves an NPC straight at its attack point and runs melee checks while it is on the desired side.
 * It leaves pursuit when the target becomes invalid, after one second spent outside queue
 * distance, or after an optional maximum duration. Within CloseBuffer of the target, GetPushAway
 * replaces the vertical part of the movement.
 */
using Common;
using UnityEngine;
using UnityEngine.Profiling;

namespace Briralio.AI
{
    public class State_Pursue : State_Idle
    {
        float timeoutTimer;
        float? maxDuration = null;

        const float EXIT_DURATION = 1f;
        float exitTimer = EXIT_DURATION;

        public State_Pursue(float maxTime = 0f) : base() 
        {
            // A maxTime of zero or less leaves maxDuration null, which disables the timeout check
            // in Execute.
            if (maxTime > 0)
                maxDuration = maxTime;
        }

        public override void Enter(Actor owner)
        {
            if (maxDuration.HasValue)
                timeoutTimer = maxDuration.Value;

            // exitTimer is reset only here, so out-of-range time adds up across the whole pursuit
            // rather than per absence.
            exitTimer = EXIT_DURATION;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            var npc = owner as NPC;
            if (!npc)
                return;

            // Target is no longer valid.
            if (!npc.Target || !npc.Target.IsInVulnerableState())
            {
                npc.RevertToDefaultState();
                return;
            }

            // Go towards target in a direct line.
            npc.FaceTarget();
            var dirToTarget = npc.TargetPosition - npc.Position;
            if (npc.IsNear(npc.Target, npc.CloseBuffer))
            {
                if (npc.Position.y >= npc.TargetPosition.y)
                {
                    // Inside CloseBuffer, horizontal movement is halved and the vertical part
                    // comes from GetPushAway scaled by 2, or by -2 when the NPC is below its
                    // attack point.
                    npc.UpdateDesiredMoveDirection(new Vector2(dirToTarget.x / 2, GetPushAway(npc).y * 2));
                }
                else
                {
                    npc.UpdateDesiredMoveDirection(new Vector2(dirToTarget.x / 2, GetPushAway(npc).y * -2));
                }
            }
            else
            {
                npc.UpdateDesiredMoveDirection(dirToTarget);
            }
            
            Debug.DrawLine(npc.Position, npc.TargetPosition, Color.red);
            Debug.DrawLine(npc.Position, npc.Target.Position, Color.red);
            npc.AcquireTargetRelativePosition();

            if (npc.IsOnDesiredSide(npc.Target, npc.attackSide))
            {
                npc.CheckForMeleeAttack(deltaTime);
            }
            
            if (!IsInPursueRange(npc, dirToTarget))
            {
                if (exitTimer <= 0)
                {
                    npc.RevertToDefaultState();
                }
                else
                {
                    exitTimer -= deltaTime;
                }
            }

            if (maxDuration.HasValue)
            {
                if (timeoutTimer <= 0)
                {
                    npc.RevertToDefaultState();
                }
                else
                {
                    timeoutTimer -= deltaTime;
                }
            }
        }

        public override void Exit(Actor owner)
        { }

        //NOTE - very difficult to tweak. theres a disconnect between how it should be working and how it works.
        Vector2 GetPushAway(NPC npc)
        {
            var pos = npc.Position;
            var targetPos = npc.TargetPosition;
            var queueDist = npc.CloseBuffer;
            // Despite the name, this is the vector from the NPC to its attack point.
            var dirFromTarget = targetPos - pos;

            var minDist = queueDist;
            var mag = dirFromTarget.magnitude;
            if (mag < minDist)
            {
                // Inside the buffer the vector points away from the target and shrinks as the gap
                // grows. With CloseBuffer 1, Speed 4 and a gap of 0.25 it has length 4 × 0.75 = 3,
                // falling to 0 at the buffer edge.
                dirFromTarget = -dirFromTarget.normalized * npc.Speed * (1 - (mag / minDist));
            }
            else
            {
                dirFromTarget = dirFromTarget.normalized * npc.Speed;
            }
            return dirFromTarget;
        }

        // Check if in range to use melee.
        bool IsInPursueRange(NPC npc, Vector2 dir)
        {
            // Range is measured with the dirToTarget from this tick, which was computed before
            // AcquireTargetRelativePosition refreshed the attack point.
            return dir.sqrMagnitude <= npc.QueueDistanceSquared;
        }
    }
}
