/*
 * Sends a fly off in a random direction, then deactivates it and announces its exit. Movement
 * continues while the fly is in view and a one-second failsafe has not run out, and whichever ends
 * first triggers the exit.
 */
using UnityEngine;
using Common;
using UnityEngine.Profiling;

namespace Briralio.AI
{
    public class State_FlyAway : State_Idle
    {
        float leaveTimer;
        const float FAILSAFE_DURATION = 1f;
        float flyAwaySpeed = 6f;

        Vector2 targetPoint;

        public State_FlyAway(float flyAwaySpeed = 6f) : base()
        {
            this.flyAwaySpeed = flyAwaySpeed;
        }

        public override void Enter(Actor owner)
        {
            var npc = owner as Fly;
            npc.UpdateExitingStatus(true);
            PlayFlyAwaySound(owner);
            leaveTimer = FAILSAFE_DURATION;
            // onUnitSphere gives a Vector3 whose z is dropped when it is stored as a Vector2.
            // Execute normalizes the offset, so the fly translates one unit per second toward this
            // point.
            targetPoint = Random.onUnitSphere * 1000f;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            leaveTimer -= deltaTime;
            if (owner.IsInView && leaveTimer > 0f)
            {
                owner.UpdateJumpVelocity(flyAwaySpeed);
                owner.transform.Translate((targetPoint - owner.Position).normalized * deltaTime);
            }
            else
            {
                owner.gameObject.SetActive(false);
                EventManager.QueueGlobalEvent(new ExitStageEvent(this, owner));
            }
        }

        public override void Exit(Actor owner)
        {
            var npc = owner as Fly;
            npc.UpdateExitingStatus(false);
        }

        void PlayFlyAwaySound(Actor owner)
        {
            ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.FlyFlyAway, owner.Position, 1f, 1f);
        }
    }
}
