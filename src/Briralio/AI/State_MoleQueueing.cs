/*
 * Steers a mole around a vulnerable target. The mole approaches from beyond the queue distance,
 * and inside the close buffer it backs off and then throws a pickup or hides. Between the two it
 * keeps chasing with an offset. It reverts when the target is gone, not vulnerable, or already
 * lists the mole as an attacker. If the target is not being targeted, the mole first claims a side
 * for itself.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_MoleQueueing : State_Queueing
    {       
        public override void Execute(Actor owner, float deltaTime)
        {
            Mole mole = owner as Mole;
            if (!mole)
            {
                return;
            }

            if (!mole.Target || !mole.Target.IsInVulnerableState() || mole.Target.HasAttacker(mole))
            {
                mole.RevertToDefaultState();
                return;
            }

            Debug.DrawLine(mole.Position, mole.Target.Position, Color.yellow);

            // Get Target pos despite height
            mole.AcquireTargetRelativePosition();

            var dist = mole.TargetPosition - mole.Position;

            mole.FaceTarget();

            // Three bands by squared distance: approach at or beyond QueueDistanceSquared, retreat
            // within CloseBufferSquared, and offset chasing in between.
            if (dist.sqrMagnitude >= mole.QueueDistanceSquared)
            {
                mole.UpdateDesiredMoveDirection(dist);
            }
            else if (dist.sqrMagnitude <= mole.CloseBufferSquared)
            {
                mole.UpdateDesiredMoveDirection(-dist);
                                
                if(mole.ShouldThrowPickups())
                {
                    mole.ChangeState(ActionType.ThrowPickup);
                    return;
                }

                mole.ChangeState(ActionType.Hide);
                return;
            }
            else
            {
                // The chase point is the target plus a vertical offset of sin of the target's y
                // plus ten times the mole's Randomness.
                var vecToChase = mole.TargetPosition + (Vector2.up * Mathf.Sin(mole.TargetPosition.y)) + (10f * mole.Randomness) - mole.Position; // long story short, keep chasing

                mole.UpdateDesiredMoveDirection(vecToChase);
            }
            
            if (!mole.Target.IsBeingTargeted())
            {
                var closestPos = mole.Target.GetAttackSideClosestToCam();
                // Prefers the attack side closest to the camera and falls back to the opposite
                // side when that one is not free.
                mole.Target.SetAttacker(mole, mole.Target.IsSideFree(mole, closestPos) ? closestPos : closestPos.GetOppositeAttackSide());

                mole.RevertToDefaultState();
            }
        }
       
    }
}
