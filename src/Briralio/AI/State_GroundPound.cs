/*
 * Runs a ground-pound attack as a three-phase sub-machine: a short windup, a fall that damages
 * props found by a front-back scan, and a cooldown that plays the impact effects before the owner
 * returns to its default state. The outer state forwards each tick to the sub-machine and reports
 * itself attack- and move-busy throughout, but kickable only during cooldown. Damage scales with
 * the height the fall starts from. The landing shockwave is dealt when the falling phase exits
 * while grounded.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_GroundPound : State<ActionType, Actor>
    {
        /// <summary>
        /// Snapshot of the owner's last attack data, taken on entry; it is kept after the owner's
        /// copy is cleared on exit.
        /// </summary>
        internal AttackData attackData;

        StateMachine<GroundPoundState, Actor> subFSM;

        public State_GroundPound (Actor a)
        {
            attackData = new AttackData ();
            subFSM = new StateMachine<GroundPoundState, Actor> (a);

            subFSM.AddState (GroundPoundState.Windup, new GroundPound_Windup ());
            subFSM.AddState (GroundPoundState.Falling, new GroundPound_Falling ());
            subFSM.AddState (GroundPoundState.Cooldown, new GroundPound_Cooldown ());
        }

        public override void Enter (Actor owner)
        {
            attackData.CopyValues (owner.GetLastAttackData ());

            // The windup must be current before activating, because Activate refuses to start a
            // machine with no current state.
            subFSM.ChangeState (GroundPoundState.Windup);
            subFSM.Activate ();
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            subFSM.m_Update (deltaTime);
        }

        public override void Exit (Actor owner)
        {
            // Deactivating exits the active phase, so a pound interrupted mid-fall still empties
            // its hit set and may still deal the landing shockwave.
            subFSM.Deactivate ();
            owner.GetLastAttackData ().Clear ();
        }

        public override bool IsAttackBusy { get { return true; } }
        public override bool IsMoveBusy { get { return true; } }
        public override bool IsKickable { get { return subFSM.IsInState (GroundPoundState.Cooldown); } }
    }


    #region Windup State
    class GroundPound_Windup : State<GroundPoundState, Actor>
    {
        const float WINDUP_DURATION = 0.25f;
        float timer;

        public override void Enter (Actor owner)
        {
            timer = WINDUP_DURATION;
            owner.FireOnGroundPoundBeginEvent ();
            owner.ClearMoveVector ();
        }

        public override void Execute (Actor owner, float deltaTime)
        {
            owner.UpdateJumpVelocity (0);

            if (timer <= 0)
            {
                fsm.ChangeState (GroundPoundState.Falling);
                return;
            }

            timer -= deltaTime;
        }

        public override void Exit (Actor owner)
        {}
    }
    #endregion

    #region Falling State
    class GroundPound_Falling : State<GroundPoundState, Actor>
    {
        const float GROUND_POUND_TIMER = 0.1f;
        const float GRAVITY = -9.8f;
        const float GROUND_DIST_MULTIPLIER = 0.55f;
        const float AIRBORNE_DIST_MULTIPLIER = 0.35f;
        const float AIRBORNE_UP_DOWN_MULTIPLIER = 1.0f;
        const float UP_DOWN_MULTIPLIER = 1.25f;

        Prop[] hits;
        HashSet<Prop> prevHits;

        int tempAttackPower;
        int startAttackPower;
        float jumpTimer;

        public GroundPound_Falling ()
        {
            prevHits = new HashSet<Prop> ();
        }

        public override void Enter (Actor owner)
        {
            // The owner's height when the fall starts, rounded up, becomes the base power: an
            // offset of 2.3 gives 3.
            startAttackPower = Mathf.CeilToInt (owner.GetYOffset ());
            tempAttackPower = startAttackPower;

            jumpTimer = GROUND_POUND_TIMER;
            owner.UpdateJumpVelocity(GRAVITY);
        }

        public override void Execute (Actor owner, float deltaTime) 
        {         
            owner.ClearMoveVector ();
            if (owner.FrontBackScan(out hits, AIRBORNE_DIST_MULTIPLIER, AIRBORNE_UP_DOWN_MULTIPLIER))
            {
                foreach (Prop hit in hits)
                {
                    // Each prop is struck at most once per fall; the set is emptied on exit.
                    if (prevHits.Contains(hit))
                        continue;

                    prevHits.Add (hit);
                    // Power drops with the target's own height. A start of 3 against a target at
                    // offset 0.5 gives 3; times AttackPower 2 that is 6, which is above the floor
                    // of 2, so the sphere deals 2 + 6 = 8.
                    tempAttackPower = startAttackPower - Mathf.FloorToInt (hit.GetYOffset ());
                    tempAttackPower = Mathf.Max (owner.AttackPower, tempAttackPower * owner.AttackPower);

                    owner.damageInfo.isKnockdown = true;
                    Actor hitActor = hit as Actor;
                    // Actors that resist this owner's pound are still recorded as hit, so they are
                    // not checked again this fall, but they set off no damage.
                    if (hitActor && !hitActor.IsVulnerableToGroundPoundBy (owner))
                        continue;

                    owner.DamageSphere(owner.AttackPower + tempAttackPower, Entity.AttackDirection.None, AIRBORNE_DIST_MULTIPLIER, UP_DOWN_MULTIPLIER);
                }
            }

            // Landing only counts once GROUND_POUND_TIMER has run out, so a pound that starts on
            // the ground still spends a tenth of a second in this phase.
            if (jumpTimer <= 0 && owner.IsGrounded)
            {
                fsm.ChangeState (GroundPoundState.Cooldown);
            }

            jumpTimer -= deltaTime;
        }

        public override void Exit (Actor owner) 
        {
            prevHits.Clear ();

            // With no hits, tempAttackPower is still the raw start power. A pound from offset 3
            // with AttackPower 2 therefore sends a shockwave of 5.
            if (owner.IsGrounded)
                owner.DamageSphere(owner.AttackPower + tempAttackPower, DamageType.Shockwave, Entity.AttackDirection.None, GROUND_DIST_MULTIPLIER, UP_DOWN_MULTIPLIER);
        }

        void GroundPoundHit (Actor owner)
        {
            owner.Jump (0.5f); // Mini bounce
            owner.ClearMoveVector ();
            fsm.ChangeState (GroundPoundState.Cooldown);
        }
    }
    #endregion

    #region Cooldown State
    class GroundPound_Cooldown : State<GroundPoundState, Actor>
    {
        const int SHOCKWAVE_PARTICLE_COUNT = 3;
        const float GROUND_POUND_COOLDOWN = 0.65f;
        float getupTimer;

        public override void Enter (Actor owner)
        {
            EventManager.QueueGlobalEvent<GroundPoundEvent>(new GroundPoundEvent (this, owner.Position, 0));
            owner.ShakeCamera (owner.Weight);

            ServiceLocator<ParticleFXProvider>.GetService ().EnqueueEffect (ParticleType.Shockwave, owner.Position, SHOCKWAVE_PARTICLE_COUNT);
            owner.FireOnGroundPoundHitEvent ();

            getupTimer = GROUND_POUND_COOLDOWN;
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            if (getupTimer <= 0)
            {
                // Reverting the owner leaves the outer ground-pound state, whose exit deactivates
                // this sub-machine.
                owner.RevertToDefaultState ();
                return;
            }

            getupTimer -= deltaTime;
        }

        public override void Exit (Actor owner)
        {}
    }
    #endregion
}
