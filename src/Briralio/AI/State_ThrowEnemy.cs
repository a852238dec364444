using UnityEngine;
using Common;

namespace Briralio.AI
{
    /// <summary>
    /// State to throw an enemy. Reuses State_Attack since all it needs is a WindUp state
    /// Use InitSubFSM since WindState requires some parameters determined outside of this class
    /// see ThrowEnemy_Windup 
    /// </summary>
    public class State_ThrowEnemy : State_Attack
    {
        /// <summary>
        /// dir is ignored; a throw always goes Front.
        /// </summary>
        public State_ThrowEnemy(Actor a, Entity.AttackDirection dir = Entity.AttackDirection.Front) : base(a, Entity.AttackDirection.Front)
        {

        }

        protected override void InitSubFSM(Actor a)
        {
            subFSM = new StateMachine<AttackState, Actor>(a);
            subFSM.AddState(AttackState.Windup, new ThrowEnemy_Windup(this));
            subFSM.AddState(AttackState.Hit, new Attack_Cooldown(this));
            subFSM.SetDefaultState(AttackState.Windup);
        }

        public override bool IsAttackBusy => true;
        public override bool IsMoveBusy => true; //it's basically always a knockback attack so dont allow movement
    }

    internal class ThrowEnemy_Windup : Attack_Windup
    {
        public ThrowEnemy_Windup(State_Attack parent) : base(parent) { }

        public override void Enter(Actor owner)
        {
            base.Enter(owner);

            owner.ResetAttackInfo();
            owner.FireOnThrow();
        }

        public override void Exit(Actor owner)
        {
            // A windup that ran to completion throws; one interrupted early drops the enemy.
            if(parent.attackTimer <= 0)
                owner.ThrowHeldEnemy();
            else
                owner.DropHeldEnemy();
        }
    }
}
