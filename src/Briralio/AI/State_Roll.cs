/*
 * Dodge roll along the velocity the actor had on entry. Speed eases out quadratically over
 * ROLL_DURATION, and then the actor returns to its default state.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Roll : State<ActionType, Actor>
    {
        const float ROLL_DURATION = 0.35f;
        const int PARTICLE_COUNT = 3;
        float rollSpeed;
        float rollTimer;
        float stateTimer;
        Vector2 velocity;

        public State_Roll (float rollSpeed)
        {
            this.rollSpeed = rollSpeed;
        }

        public override void Enter (Actor owner)
        {
            rollTimer = ROLL_DURATION;
            stateTimer = ROLL_DURATION;
            velocity = owner.Velocity;

            owner.UpdateSprintState (false);

            owner.FireOnRollEvent ();
            ServiceLocator<SFXProvider>.GetService ().EnqueueSound (SoundType.Roll, owner.Position);
            ServiceLocator<ParticleFXProvider>.GetService ().EnqueueEffect (ParticleType.SmokePlume, owner.Position, PARTICLE_COUNT);
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            // Speed scales with the square of the remaining fraction: with half the roll timer
            // left, the actor moves at a quarter of rollSpeed.
            owner.SetMoveVector (velocity, rollSpeed * owner.GetAccelerationMultiplier () * Mathf.Pow(rollTimer / ROLL_DURATION, 2));
             
            if (stateTimer <= 0)
            {
                owner.RevertToDefaultState ();
                return;
            }
            else
            {
                // Ramp up decrement as we move away from the horizontal axis
                float weight = Mathf.Lerp(1.5f, 1.0f, Mathf.Abs(Vector2.Dot(owner.Velocity.normalized, Vector2.right)));
                // Weight is 1.0 for horizontal motion and 1.5 for vertical or zero motion. A
                // vertical roll's speed therefore reaches zero after about 0.23 s, while
                // stateTimer still ends the state at 0.35 s.
                rollTimer -= deltaTime * weight;
                // Clamping stops a negative timer from squaring back into a growing speed.
                rollTimer = Mathf.Max (0, rollTimer);
                stateTimer -= deltaTime;
            }
        }

        public override void Exit (Actor owner)
        {}

        public override bool IsAttackBusy { get { return true; } }
        public override bool IsMoveBusy { get { return true; } }
    }
}
