/*
 * Steers the owner straight toward an entity of type T found when the state is entered, and falls
 * back to the default state once that entity is gone or disabled.
 */
using UnityEngine;
using Common;
using UnityEngine.Profiling;

namespace Briralio.AI
{
    public class State_Beeline<T>: State<ActionType, Actor> where T : Entity
    {
        protected Entity pickupTarget;

        public State_Beeline() : base()
        {

        }

        public override void Enter(Actor owner)
        {
            // The target is fixed at entry; a later or nearer T is not picked up until the state
            // is entered again.
            pickupTarget = EntityManager.GetEntity<T>(true);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (!pickupTarget || !pickupTarget.isActiveAndEnabled)
            {
                owner.RevertToDefaultState();
                return;
            }
            var dirToTarget = pickupTarget.Position - owner.Position;
            owner.UpdateDesiredMoveDirection(dirToTarget);
            owner.FaceTarget(pickupTarget.Position);
        }

        public override void Exit(Actor owner)
        { }
    }
}
