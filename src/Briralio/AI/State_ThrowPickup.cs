/*
 * Pops a mole up out of the ground. On entry it shows the avatar, spawns a mound effect and forces
 * a small jump, and after one second it reverts to default. On leaving, a Mole with no tracked
 * pickup instances spawns a copy of the configured pickup. That copy springs out, jumps and
 * follows the Mole's target. Attacks and movement are busy for the whole state.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    /// <summary>
    /// The state for a mole throwing a pickup that follows its target
    /// </summary>
    public class State_ThrowPickup : State<ActionType, Actor>
    {

        private Pickup pickup; //Pickup to throw

        private float avoidTimer;

        /// <summary>
        /// With a limit of 1, a new pickup is made only when pickupInstances is empty; entries are
        /// not removed in this state.
        /// </summary>
        private const int MAX_PICKUPS = 1; //number of allowed simultaneous pickups

        private const float PICKUP_THROW_TIME = 1;

        private const float HIDE_TIME = 2f;

        public State_ThrowPickup(Pickup pickup)
        {
            this.pickup = pickup;
        }

        public override void Enter(Actor owner)
        {
            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position, 1);
            owner.m_Avatar.enabled = true;

            owner.ForceJump(0.2f);
            owner.FireOnThrow();
            // The revert comes on the first tick at or below zero, and the timer keeps counting
            // down on that tick as well.
            avoidTimer = PICKUP_THROW_TIME;
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (avoidTimer <= 0)
            {
                owner.RevertToDefaultState();
            }

            avoidTimer -= deltaTime;
        }

        public override void Exit(Actor owner)
        {
            ServiceLocator<ParticleFXProvider>.GetService().EnqueueEffect(ParticleType.MoleMound, owner.Position, 1);
            // Owners that are not a Mole still get the exit mound effect but never spawn a pickup.
            Mole npc = owner as Mole;
            if (!npc)
            {
                return;
            }

            if (npc.pickupInstances.Count < MAX_PICKUPS)
            {
                //instantiate a pickup that the "Mole" threw
                Pickup pi = Object.Instantiate<Pickup>(pickup, npc.transform.position, Quaternion.identity);
                pi.EnterStage(EnterStageType.SpringForth);
                pi.UpdateSpriteFlip(npc.ForwardDirMultiplier);

                pi.ForceJump();

                // Without a target the pickup is still spawned and tracked, but follows nothing.
                if (npc.Target)
                {
                    pi.FollowTarget(npc.Target, 10f);
                }

                npc.pickupInstances.Add(pi);
            }
        }

        public override bool IsAttackBusy => true;
        public override bool IsMoveBusy => true;
    }
}
