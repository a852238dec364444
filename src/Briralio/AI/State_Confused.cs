/*
 * Runs a confused NPC through a nested state machine that alternates between pausing to pick a
 * heading and wandering along it. This continues until the owner stops being confused. The outer
 * state owns the sub-machine and a ConfusedData whose targetHeading the heading state writes and
 * the wander state reads. Entering resets the sub-machine to SelectNewHeading before activating
 * it, and exiting deactivates it.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{
    public class State_Confused : State<ActionType, Actor>
    {
        internal ConfusedData data;

        protected StateMachine<ConfusedState, Actor> subFSM;

        public State_Confused(Actor a)
        {
            InitSubFSM(a);
        }

        protected void InitSubFSM(Actor a)
        {
            subFSM = new StateMachine<ConfusedState, Actor>(a, null, null, null);

            subFSM.AddState(ConfusedState.SelectNewHeading, new Confused_SelectNewHeading(this));
            subFSM.AddState(ConfusedState.Wander, new Confused_Wander(this));

            subFSM.SetDefaultState(ConfusedState.SelectNewHeading);
        }

        public override void Enter(Actor owner)
        {
            subFSM.RevertToDefaultState();
            subFSM.Activate();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // After the revert call the sub-machine still receives this frame's update.
            if (!owner.IsConfused())
            {
                owner.RevertToDefaultState();
            }

            subFSM.m_Update(deltaTime);
        }

        public override void Exit(Actor owner)
        {
            subFSM.Deactivate();
        }
    }

    internal class Confused_SelectNewHeading : State<ConfusedState, Actor>
    {
        private State_Confused parent;

        private float timer;
        private float flipTime;
        private const float FLIP_DURATION = 0.125f;
        private const float DURATION = 0.5f;        

        public Confused_SelectNewHeading(State_Confused parent)
        {
            this.parent = parent;
        }

        public override void Enter(Actor owner)
        {
            // The NPC stands still for DURATION (0.5 s) and re-faces every FLIP_DURATION (0.125
            // s), so there are about four flips per pause.
            flipTime = FLIP_DURATION;
            timer = DURATION;
                      

            owner.UpdateSprintState(false); // Make sure not sprinting
            owner.UpdateDesiredMoveDirection(Vector2.zero); // Do not move

            // If in view stay in view
            // If not in view, face the camera
            if (owner.IsInView)
            {
                parent.data.targetHeading = Random.insideUnitCircle;
            }
            else
            {
                // Here the heading is the raw offset to the camera, whereas
                // Random.insideUnitCircle above gives a length of at most 1.
                parent.data.targetHeading = GameCamera.Position - owner.Position;
            }
        }
        public override void Execute(Actor owner, float deltaTime)
        {
            if (flipTime <= 0f) // Face correct dir
            {
                // Passes the negated forward x, flipping the sprite toward the side opposite its
                // current forward direction every 0.125 s.
                owner.UpdateSpriteFlip(-owner.ForwardDir.x);
                flipTime = FLIP_DURATION;
            }
            else
            {
                flipTime -= deltaTime;
            }

            if (timer > 0f) // Loop back after duration is done
            {
                timer -= deltaTime;
            }
            else
            {
                // This changes the sub-machine rather than the owner, so the outer Confused state
                // keeps running.
                fsm.ChangeState(ConfusedState.Wander);
            }
        }
        public override void Exit(Actor owner)
        {
        }
    }

    internal class Confused_Wander : State<ConfusedState, Actor>
    {
        private State_Confused parent;

        private float timer;
        private const float MIN_DURATION = 0.5f;
        private const float RANDOM_MAX = 0.5f;

        public Confused_Wander(State_Confused parent)
        {
            this.parent = parent;
        }

        public override void Enter(Actor owner)
        {
            // The wander lasts 0.5 to 1 second.
            timer = MIN_DURATION + Random.value * RANDOM_MAX;
        }

        public override void Execute(Actor owner, float deltaTime)
        {            
            owner.UpdateSprintState(false); // Make sure not sprinting
            // Sprint, facing and movement are reapplied every frame from the heading that
            // SelectNewHeading stored in the shared data.
            owner.UpdateSpriteFlip(parent.data.targetHeading.x);
            owner.UpdateDesiredMoveDirection(parent.data.targetHeading);
            
            if (timer >= 0f) // Loop back after duration is done
            {
                timer -= deltaTime;
            }
            else
            {
                fsm.ChangeState(ConfusedState.SelectNewHeading);
            }

        }

        public override void Exit(Actor owner)
        {
            
        }
    }
}
