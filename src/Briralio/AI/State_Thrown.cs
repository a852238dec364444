using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Thrown : State<ActionType, Actor>
    {
        private const float LUNGE_TIME = 0.5f; //time that an Actor shoots forward when thrown
        private const float LUNGE_RANGE_DIST_MULTIPLIER = 0.25f;
        private const float GRAVITY = -9.8f; //copied from EntityBody.cs
        private const float UP_FORCE = 0.25f;
        private const float BASE_JUMP_HEIGHT = 0.5f;

        private Prop[] hits;
        private float jumpTimer;
        private Vector2 lastThrowDir;

        public State_Thrown(Actor a)
        {

        }

        public override void Enter(Actor owner)
        {
            if (owner.lastThrower)
            {
                // Direction taken from the thrower's facing; without a thrower it keeps its
                // previous value.
                lastThrowDir = Vector2.right * owner.lastThrower.ForwardDirMultiplier;
                owner.UpdateSpriteFlip(-lastThrowDir.x);
            }

            owner.FireOnSlammedEvent(true);

			jumpTimer = LUNGE_TIME;
            // Launch speed for a peak of UP_FORCE: sqrt(2 * 9.8 * 0.25) ≈ 2.21.
            owner.UpdateJumpVelocity(CalculateJumpVerticalSpeed(UP_FORCE));
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // move the Actor horizontally
            owner.SetMoveVector(-owner.ForwardDir, owner.SprintSpeed);

            //hit any Actors in the way
            if (owner.BackScan(out hits, LUNGE_RANGE_DIST_MULTIPLIER, 1))
            {

                foreach (Prop hit in hits)
                {
                    owner.damageInfo.isKnockdown = true;
                    //check to see if the Actor can properly call DamageSphere - this specifies a direction when hitting another Actor
                    if (owner.lastThrower && owner.lastThrower.DamageSphere_Thrown(owner, Entity.AttackDirection.Behind, LUNGE_RANGE_DIST_MULTIPLIER, 1))
                    {
                        ThrownHit(owner, hit);
                        return;
                    }
                }
            }

            // Landing counts only after LUNGE_TIME has passed.
            if (jumpTimer <= 0 && owner.IsGrounded)
            {
                //landing after being thrown deals an extra hit
                if (owner.lastThrower)
                {
                    owner.Hit(new DamageInfo(owner.lastThrower, owner, Mathf.RoundToInt(owner.lastThrower.AttackPower + owner.Weight))); //add weight for extra damage
                }

                //thrown enemy falling on ground results in a knockdown
                owner.ChangeState(ActionType.KnockedDown);
                return;
            }
            jumpTimer -= deltaTime;
        }

        public override void Exit(Actor owner)
        {
            owner.ClearLastThrower();
            owner.UpdateSprintState(false);
            owner.FireOnSlammedEvent(false);
        }

        /* damages the thrown Actor with the thrower's attack power on impact,
         * then knocks it down with a force based on its velocity,
         * adding the velocity of the hit entity if that is an Actor
         */
        private void ThrownHit(Actor thrown, Entity hitEntity)
        {
            Actor hitActor = hitEntity as Actor;

            if (thrown.lastThrower)
            {
                DamageInfo info = new DamageInfo(thrown.lastThrower, thrown, thrown.lastThrower.AttackPower, DamageType.Standard, hitEntity.Position, true, new SoundType[0]);
                thrown.Hit(info);
            }

            // Scales from 1 at release down to 0.5 at the end of the lunge; e.g. halfway through
            // gives 0.75.
            float combinedForce = 1 - (1 - (jumpTimer / LUNGE_TIME)) * 0.5f;

            Debug.DrawLine(hitEntity.GraphicPosition, thrown.GraphicPosition, Color.red, 10);

            thrown.UpdateSpriteFlip(hitEntity.Position.x - thrown.Position.x);

            if (hitActor)
            {
                thrown.Knockdown(Mathf.Abs(thrown.Velocity.x + hitActor.Velocity.x) * combinedForce);
            }
            else
            {
                thrown.Knockdown(Mathf.Abs(thrown.Velocity.x) * combinedForce);
            }
        }

        protected float CalculateJumpVerticalSpeed(float targetJumpHeight)
        {
            return Mathf.Sqrt(-2 * GRAVITY * targetJumpHeight);
        }

        public override bool IsAttackBusy => true;
        public override bool IsMoveBusy => true;
    }
}
