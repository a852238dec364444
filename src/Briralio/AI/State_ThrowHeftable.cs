/*
 * Throw attack built on State_Attack with a two-phase sub-machine: a windup that fires the throw
 * event, followed by the standard attack cooldown.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_ThrowHeftable : State_Attack
    {
        public State_ThrowHeftable (Actor a, Entity.AttackDirection dir = Entity.AttackDirection.Front) : base (a, Entity.AttackDirection.Front)
        {}

        protected override void InitSubFSM(Actor a)
        {
            subFSM = new StateMachine<AttackState, Actor> (a);

            subFSM.AddState (AttackState.Windup, new ThrowHeftable_Windup (this));
            // The cooldown is registered under the Hit key, so a switch to Hit after the windup
            // lands in Attack_Cooldown.
            subFSM.AddState (AttackState.Hit, new Attack_Cooldown (this));
            subFSM.SetDefaultState (AttackState.Windup);
        }

        public override bool IsAttackBusy { get { return true; } }
        public override bool IsMoveBusy { get { return true; } }
    }

    class ThrowHeftable_Windup : Attack_Windup
    {
        public ThrowHeftable_Windup (State_Attack parent) : base (parent) {}

        public override void Enter (Actor owner)
        {
            base.Enter (owner);

            owner.ResetAttackInfo ();
            owner.FireOnThrow ();
        }

        public override void Exit (Actor owner)
        {
            // A finished windup throws the held object; an interrupted one drops it instead.
            if (parent.attackTimer <= 0)
                owner.ThrowHeftable ();
            else
                owner.DropHeftable ();
        }
    }
}
