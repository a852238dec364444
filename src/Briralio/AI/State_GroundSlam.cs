/*
 * Builds a two-step attack. A windup stops the actor and counts down. A cooldown then slams on
 * entry: it enqueues shockwave and smoke effects and a pound sound, drops one debris instance per
 * prefab at random points low in the view, and damages a sphere around the actor. Both steps share
 * the parent's attackTimer, and the slam fires only if that timer reached zero. When the cooldown
 * time ends, the actor reverts to its default state and the attack data is cleared.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_GroundSlam : State_Attack
    {
        public State_GroundSlam(Actor a, params Actor[] fallingDebris)
        {
            // The sub-machine is built here because it needs the debris list, so InitSubFSM is
            // overridden as empty.
            subFSM = new Common.StateMachine<AttackState, Actor>(a, null, null, null);

            subFSM.AddState(AttackState.Windup, new GroundSlam_Windup(this));
            subFSM.AddState(AttackState.Cooldown, new GroundSlam_Cooldown(this, fallingDebris));

            subFSM.SetDefaultState(AttackState.Windup);
        }

        protected override void InitSubFSM(Actor a) { }
    }

    internal class GroundSlam_Windup : Attack_Windup
    {
        private const float GROUND_SLAM_DURATION = 0.75f;
        private const float SHOCKWAVE_DELAY = 6f;
        private const float SUBSEQUENT_SHOCKWAVE_DELAY = 5f;

        public GroundSlam_Windup(State_Attack parent) : base(parent) { }

        public override void Enter(Actor owner)
        {
            parent.attackTimer = SHOCKWAVE_DELAY + SUBSEQUENT_SHOCKWAVE_DELAY + Random.value;

            owner.FireOnAttack("Attack Trigger 2");

            // The actor's movement is cleared for the windup.
            owner.ClearMoveVector();

            if (data.WindupDuration <= 0f)
            {
                parent.attackTimer = 0f;
            }
            else
            {
                parent.attackTimer = data.WindupDuration;
            }

            // The windup lasts GROUND_SLAM_DURATION, 0.75 seconds, counted down in Execute.
            parent.attackTimer = GROUND_SLAM_DURATION;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // The switch happens once attackTimer is at or below zero, which is the condition
            // Cooldown's Enter checks before slamming.
            if (parent.attackTimer <= 0f)
            {
                fsm.ChangeState(AttackState.Cooldown);
            }
            else
            {
                parent.attackTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
        }
    }

    internal class GroundSlam_Cooldown : Attack_Cooldown
    {
        private Actor[] fallingDebris;
        private const float SLAM_RANGE_MULTIPLIER = 0.5f;
        private const float UP_DOWN_MULTIPLIER = 1.25f;
        private const int SMOKE_PLUME_PARTICLE_COUNT = 10;
        private const int SHOCKWAVE_PARTICLE_COUNT = 4;

        public GroundSlam_Cooldown(State_Attack parent, params Actor[] fallingDebris) : base(parent)
        {
            this.fallingDebris = fallingDebris;
        }

        public override void Enter(Actor owner)
        {
            // The slam fires only when arriving from a finished windup. Entering with time left on
            // the timer just starts the cooldown.
            if (parent.attackTimer <= 0f)
            {                
                ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.Shockwave, owner.Position, SHOCKWAVE_PARTICLE_COUNT);
                ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, owner.Position, SMOKE_PLUME_PARTICLE_COUNT);
                ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.GroundPound, owner.Position);

                // Each debris prefab gets its own random drop point with a smoke plume, and each
                // instance enters the stage by dropping in.
                for (int i = 0; i < fallingDebris.Length; i++)
                {
                    Vector2 targetPos = GetTargetPointInView(owner);
                       
                    ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, targetPos);

                    var debris = GameObject.Instantiate(fallingDebris[i], targetPos, Quaternion.identity);

                    debris.EnterStage(EnterStageType.DropIn);
                }

                // Damage uses the actor's AttackPower with no attack direction, a 0.5 range
                // multiplier and a 1.25 up-down multiplier.
                owner.DamageSphere(owner.AttackPower, Entity.AttackDirection.None, SLAM_RANGE_MULTIPLIER, UP_DOWN_MULTIPLIER);
            }

            // From here attackTimer counts the cooldown that Execute waits out.
            parent.attackTimer = data.Cooldown;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (parent.attackTimer <= 0f)
            {
                owner.RevertToDefaultState();
            }
            else
            {
                parent.attackTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
            // Clears the shared attack data when the cooldown is left.
            data.Clear();
        }

        private Vector2 GetTargetPointInView(Actor owner)
        {
            var cam = GameCamera.m_Camera;
            // Viewport x in 0.2 to 0.8 and y in 0.1 to 0.4 place drops in the middle horizontally
            // and the lower part vertically. The actor's z is passed as the viewport z.
            var point = cam.ViewportToWorldPoint(new Vector3(Random.Range(0.2f, 0.8f), Random.Range(0.1f, 0.4f), owner.transform.position.z));

            return new Vector2(point.x, point.y);
        }

        private Vector2 GetAveragePos(Actor owner)
        {
            // Adds each non-null player's position to the actor's and divides by player count plus
            // one. For example, an actor at (0,0) and players at (2,0) and (4,0) give (6,0)/3 =
            // (2,0).
            Vector2 averagePos = owner.Position;

            for (int i = 0; i < PlayerSingleton.Players.Count; i++)
            {
                var p = PlayerSingleton.Players[i].m_Player;

                if (p)
                {
                    averagePos += p.Position;
                }
            }

            averagePos /= PlayerSingleton.Players.Count + 1;

            return averagePos;
        }
    }
}
