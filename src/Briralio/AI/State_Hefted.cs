/*
 * Runs the lifted actor through a nested state machine that starts at PickedUp and moves to Held.
 * PickedUp pins the actor to its lastThrower and raises its heft offset from 0 toward the
 * thrower's heft height over 0.4 seconds. Held keeps it on the thrower, copies the thrower's
 * vertical offsets and eases the heft offset toward the heft height. If lastThrower goes missing,
 * the actor reverts to default during pickup, or is knocked down from its held height once held.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{

    //heftable = can be thrown
    public class State_Hefted : State<ActionType, Actor>
    {
        /// <summary>
        /// Built once per owner; Enter resets it to PickedUp so every lift begins with the rising
        /// pickup phase.
        /// </summary>
        StateMachine<HeftedState, Actor> subFSM;

        public State_Hefted(Actor a)
        {
            subFSM = new StateMachine<HeftedState, Actor>(a);

            subFSM.AddState(HeftedState.PickedUp, new Hefted_Pickup());
            subFSM.AddState(HeftedState.Held, new Hefted_Holding());
            subFSM.SetDefaultState(HeftedState.PickedUp);
        }

        public override void Enter(Actor owner)
        {
            subFSM.RevertToDefaultState();
            subFSM.Activate();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            subFSM.m_Update(deltaTime);
        }

        public override void Exit(Actor owner)
        {
            subFSM.Deactivate();
        }

        public override bool IsAttackBusy => true;
        public override bool IsMoveBusy => true;
    }

    // not called ThrowState_Windup because it is not just a windup state.
    internal class Hefted_Pickup : State<HeftedState, Actor>
    {
        float attackTimer;
        private const float ENEMY_HEFT_DURATION = 0.4f;

        public Hefted_Pickup() { }

        public override void Enter(Actor owner)
        {
            owner.FireOnHeftedEvent(true);
            owner.UpdateJumpVelocity(0);
            attackTimer = ENEMY_HEFT_DURATION;

            owner.Indisposed();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            // Losing the thrower during pickup returns the actor to its default state without a
            // knockdown.
            if (!owner.lastThrower)
            {
                owner.RevertToDefaultState();
                return;
            }
            
            if (attackTimer <= 0)
            {
                fsm.ChangeState(HeftedState.Held);
            }
            else
            {
                attackTimer -= deltaTime;
                owner.transform.position = owner.lastThrower.transform.position;
                // InverseLerp from 0.4 down to 0 turns the remaining time into progress. For
                // example, 0.3 left gives 0.25, so the offset is a quarter of the heft height. The
                // 0.001 floor caps progress at 0.9975.
                owner.AddOffset(OffsetType.Heft, Mathf.Lerp(0, owner.lastThrower.GetHeftHeight(), Mathf.InverseLerp(ENEMY_HEFT_DURATION, 0, Mathf.Max(0.001f, attackTimer)))); //lerp ease in from 0
            }
        }

        public override void Exit(Actor owner)
        {
            owner.FireOnHeftedEvent(false);
        }
    }

    internal class Hefted_Holding : State<HeftedState, Actor>
    {
        const float LERP_SPEED = 2f;

        public Hefted_Holding() { }

        public override void Enter(Actor owner)
        {
            owner.FireOnHeftedEvent(true);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (!owner.lastThrower)
            {
                // The current heft height moves into the jump offset before the heft offset is
                // cleared, so the knockdown starts from the height at which the actor was held.
                owner.AddOffset(OffsetType.Jump, owner.GetYOffset(OffsetType.Heft));
                owner.ClearOffset(OffsetType.Heft);

                owner.ChangeState(ActionType.KnockedDown);

                return;
            }

            owner.transform.position = owner.lastThrower.transform.position;

            //copy held offsets of thrower
            owner.CopyOffset(OffsetType.Jump, owner.lastThrower);
            owner.CopyOffset(OffsetType.Ledge, owner.lastThrower);
            owner.CopyOffset(OffsetType.Mount, owner.lastThrower);
            owner.CopyOffset(OffsetType.Hover, owner.lastThrower);

            owner.UpdateSpriteFlip(-owner.lastThrower.ForwardDirMultiplier);

            // Lerp closes a share of 2 × deltaTime of the remaining gap each tick; at deltaTime
            // 0.02 that is 4%. The share is clamped at 1, so the offset never passes the heft
            // height.
            owner.AddOffset(OffsetType.Heft, Mathf.Lerp(owner.GetYOffset(OffsetType.Heft), owner.lastThrower.GetHeftHeight(), LERP_SPEED * deltaTime));
        }

        public override void Exit(Actor owner)
        {
            // On release, the heft height is folded into the jump offset so the actor keeps its
            // height. If the thrower is gone, the transfer is skipped here; when that is detected
            // in Execute, Execute has already done it.
            if (owner.lastThrower)
                owner.AddOffset(OffsetType.Jump, owner.GetYOffset(OffsetType.Jump) + owner.GetYOffset(OffsetType.Heft));

            owner.ClearOffset(OffsetType.Heft);

            owner.FireOnHeftedEvent(false);
        }
    }
}
