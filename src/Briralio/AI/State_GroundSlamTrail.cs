/*
 * Uses the ground slam's windup, followed by a cooldown that slams on entry. The slam plays the
 * pound sound, spawns every shockwave trail prefab at the actor's position with a smoke plume, and
 * deals sphere damage around the actor. The shared attackTimer limits the slam to a finished
 * windup and then times the cooldown, after which the actor reverts to its default state.
 */
using UnityEngine;

namespace Briralio.AI
{
    public class State_GroundSlamTrail : State_Attack
    {
        public State_GroundSlamTrail(Actor a, params Actor[] shockwaveTrails)
        {
            subFSM = new Common.StateMachine<AttackState, Actor>(a, null, null, null);

            // Reusing GroundSlam_Windup gives the same 0.75 second windup and movement stop as the
            // plain slam.
            subFSM.AddState(AttackState.Windup, new GroundSlam_Windup(this));
            subFSM.AddState(AttackState.Cooldown, new GroundSlamTrail_Cooldown(this, shockwaveTrails));

            subFSM.SetDefaultState(AttackState.Windup);
        }

        protected override void InitSubFSM(Actor a) { }
    }

    internal class GroundSlamTrail_Cooldown : Attack_Cooldown
    {
        private Actor[] shockwaveTrails;

        private const float SLAM_RANGE_MULTIPLIER = 0.5f;
        private const float UP_DOWN_MULTIPLIER = 1.25f;
        private const int SMOKE_PLUME_PARTICLE_COUNT = 10;
        private const int SHOCKWAVE_PARTICLE_COUNT = 4;

        public GroundSlamTrail_Cooldown(State_Attack parent, params Actor[] shockwaveTrails) : base(parent)
        {
            this.shockwaveTrails = shockwaveTrails;
        }

        public override void Enter(Actor owner)
        {
            if (parent.attackTimer <= 0f)
            {
                ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.GroundPound, owner.Position);
                
                for (int i = 0; i < shockwaveTrails.Length; i++)
                {
                    // Every trail starts at the actor's current position, unlike ground slam
                    // debris, which drops at random points in view.
                    Vector2 targetPos = owner.Position;

                    ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.SmokePlume, targetPos);

                    var trail = GameObject.Instantiate(shockwaveTrails[i], targetPos, Quaternion.identity);                    

                    trail.EnterStage(EnterStageType.DropIn);
                }

                owner.DamageSphere(owner.AttackPower, Entity.AttackDirection.None, SLAM_RANGE_MULTIPLIER, UP_DOWN_MULTIPLIER);
            }

            // This is set even when the slam was skipped, so the cooldown length still applies
            // before reverting.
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
            data.Clear();
        }
    }
}
