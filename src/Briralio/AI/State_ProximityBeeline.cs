/*
 * Beelines toward the nearest T found at entry. The beeline ends when the owner comes within
 * distance of it, leaves the view, loses the target or runs past duration.
 */
using UnityEngine;
using Common;
using UnityEngine.Profiling;

namespace Briralio.AI
{
    public class State_ProximityBeeline<T> : State_Beeline<T> where T : Entity
    {
        float timer;
        float distance;
        float duration;

        public State_ProximityBeeline(float duration, float distance) : base() 
        {
            this.distance = distance;
            this.duration = duration;
        }

        public override void Enter(Actor owner)
        {
            owner.SetDefaultState(ActionType.Idle);
            timer = duration;
            pickupTarget = EntityManager.GetClosestEntity<T>(owner, true);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // The base step steers toward the target and may itself revert when the target is
            // gone; the checks below then run on the same tick.
            base.Execute(owner, deltaTime);
            if (!owner.IsInView || !pickupTarget || !pickupTarget.isActiveAndEnabled)
            {
                owner.RevertToDefaultState();
                return;
            }
            var sqrDist = (pickupTarget.Position - owner.Position).sqrMagnitude;

            // Compared squared: a distance of 1.5 stops the beeline once sqrDist drops below 2.25.
            if (sqrDist < distance * distance)
            {
                owner.RevertToDefaultState();
            }

            
            if (timer <= 0)
            {
                owner.RevertToDefaultState();
            }
            else
            {
                timer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
            base.Exit(owner);
        }
    }
}
