/*
 * Runs the owner in a straight line toward the nearest player, or toward the camera if none is
 * found, for a fixed duration, then hides it. The direction is set once in Enter and never
 * updated, so the owner keeps its heading even if the player moves.
 */
using UnityEngine;
using Common;
using UnityEngine.Profiling;

namespace Briralio.AI
{
    public class State_Chase : State<ActionType, Actor>
    {
        private Actor target;

        float timer;

        private Vector2 currentDirection;

        private Vector2 desiredDirection;

        float distance;
        float duration;

        const float MIN_MAGNITUDE = 0.5f;
        const float MIN_SQR_MAGNITUDE = 0.25f;
        
        public State_Chase(float duration, float distance) : base()
        {
            this.distance = distance;
            this.duration = duration;
        }

        public override void Enter(Actor owner)
        {
            owner.SetDefaultState(ActionType.Idle);
            timer = duration;
            target = EntityManager.GetClosestEntity<Player>(owner, true);
            
            if (target)
            {
                currentDirection = (target.Position - owner.Position).normalized;
            }
            // Chase Camera instead.
            else
            {
                currentDirection = (GameCamera.Position - owner.Position).normalized;
            }

        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (!owner.IsInView)
            {
                owner.RevertToDefaultState();
                return;
            }

            owner.UpdateDesiredMoveDirection(currentDirection);
            owner.UpdateSpriteFlip(currentDirection.x);

            // Running out the timer and leaving the view both end the chase through the same
            // revert.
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
            // Every exit from this state deactivates the owner's GameObject, so reverting on
            // timeout or on leaving the view hides the chaser.
            owner.gameObject.SetActive(false);
        }
    }
}
