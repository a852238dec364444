/*
 * Runs an actor that lifts and holds another actor through a nested state machine. Each entry
 * restarts the inner machine at Pickup, and each update ticks it. Pickup hefts the nearest actor
 * in front and moves to Holding after 0.4 seconds. Holding then hands off to a throw, drops the
 * enemy once it can no longer be held, or squishes the holder when its hold time runs out.
 * m_HeftedEnemy on the holder is the state that both inner states share.
 */
using Common;
using UnityEngine;

namespace Briralio.AI
{ 

    //heftable = can be thrown
    public class State_HeftEnemy : State<ActionType, Actor>
    {
        /// <summary>
        /// Built once in the constructor for the actor passed in, and reset on each Enter rather
        /// than rebuilt.
        /// </summary>
        StateMachine<HeftEnemyState, Actor> subFSM;

        public State_HeftEnemy(Actor a)
        {
            subFSM = new StateMachine<HeftEnemyState, Actor>(a);

            subFSM.AddState(HeftEnemyState.Pickup, new HeftEnemy_Pickup());
            subFSM.AddState(HeftEnemyState.Holding, new HeftEnemy_Holding());
            subFSM.SetDefaultState(HeftEnemyState.Pickup);
        }

        public override void Enter(Actor owner)
        {
            // Reverting before activating makes every heft start again from Pickup, even if the
            // previous one ended in Holding.
            subFSM.RevertToDefaultState();
            subFSM.Activate();
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            subFSM.m_Update(deltaTime);
        }

        public override void Exit(Actor owner)
        {
            owner.GetLastAttackData().Clear();
            subFSM.Deactivate();
        }

        /// <summary>
        /// Attacks and movement are reported busy only during Pickup; in Holding both report not
        /// busy.
        /// </summary>
        public override bool IsAttackBusy => subFSM.IsInState(HeftEnemyState.Pickup);
        public override bool IsMoveBusy => subFSM.IsInState(HeftEnemyState.Pickup);
    }

    // not called ThrowState_Windup because it is not just a windup state.
    internal class HeftEnemy_Pickup : State<HeftEnemyState, Actor>
    {
        float attackTimer;
        private const float ENEMY_HEFT_DURATION = 0.4f;

        public HeftEnemy_Pickup() { }

        public override void Enter(Actor owner)
        {
            attackTimer = ENEMY_HEFT_DURATION;
            owner.FireOnHeftEvent();

            Prop[] hit;
            // The loop keeps only Actors and picks the one with the smallest horizontal gap. For
            // example, actors 0.8 and 0.3 away in x give the one at 0.3.
            owner.FrontScan(out hit, 1, 1);

            Actor a = null;
            float minx = float.MaxValue;
            for(int i = 0; i < hit.Length; ++i)
            {
                if(!(hit[i] is Actor))
                    continue;

                float newx = Mathf.Abs(hit[i].Position.x - owner.Position.x);

                if (newx < minx)
                {
                    a = hit[i] as Actor;
                    minx = newx;
                }
            }

            // If no actor was found, nothing new is hefted, but the timer still runs and the inner
            // machine still moves on to Holding.
            if (a)
            {
                owner.m_HeftedEnemy = a;
                owner.m_HeftedEnemy.Hefted(owner);
            }
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (attackTimer <= 0)
            {
                fsm.ChangeState(HeftEnemyState.Holding);
            }
            else
            {
                attackTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
            // Leaving Pickup before the 0.4 seconds are up drops whatever was lifted. A normal
            // move to Holding happens with the timer at or below zero, so the enemy is kept.
            if(attackTimer > 0)
                owner.DropHeldEnemy();
        }
    }

    internal class HeftEnemy_Holding : State<HeftEnemyState, Actor>
    {
        float attackTimer;
        private const float BASE_HOLD_ENEMY_DURATION = 2f;

        public HeftEnemy_Holding() { }

        public override void Enter(Actor owner)
        {
            owner.FireOnHefting();
            // The hold time is 2 plus (8 minus the enemy weight), with the second part floored at
            // 0. Weight 5 gives 5 seconds, weight 10 gives 2, and with no enemy it is 10.
            attackTimer = BASE_HOLD_ENEMY_DURATION + (owner.m_HeftedEnemy ? Mathf.Max(0, 8 - owner.m_HeftedEnemy.Weight) : 8);
        }

        public override void Execute(Actor owner, float deltaTime)
        {
            if (attackTimer <= 0)
            {
                Squish(owner);
            }
            else
            {
                // During the final 2 seconds of the hold, the avatar pulses red on every 30th
                // frame.
                if(attackTimer <= BASE_HOLD_ENEMY_DURATION && Time.frameCount % 30 == 0)
                    owner.m_Avatar.PunchScale(0.1f, Color.red);

                // The hold ends with a drop and a return to default in three cases: the enemy is
                // gone, a non-player holder sees an active special, or the enemy is in neither
                // hefted state.
                if (!owner.m_HeftedEnemy || (!owner.IsPlayer && SpecialsManager.HasActiveSpecial) ||
                    (!owner.m_HeftedEnemy.IsInState(ActionType.HeldHefted) && !owner.m_HeftedEnemy.IsInState(ActionType.Hefted)))
                {
                    owner.DropHeldEnemy();
                    owner.RevertToDefaultState();
                    return;
                }

                // Non-player holders and DemoPlayer switch to a throw on the first Holding tick
                // that passes the checks above. Any other player stays here until its state
                // changes some other way or the timer runs out.
                if (!owner.IsPlayer || owner is DemoPlayer)
                {
                    owner.ChangeState(ActionType.ThrowEnemy);
                }

                attackTimer -= deltaTime;
            }
        }

        public override void Exit(Actor owner)
        {
            
        }

        private void Squish(Actor owner)
        {
            // The holder takes damage equal to the enemy weight truncated to an int plus 10
            // (weight 6.7 gives 16) and is then knocked down.
            owner.Hit(new DamageInfo(owner.m_HeftedEnemy, owner, (int)owner.m_HeftedEnemy.Weight + 10, DamageType.Standard, false, new SoundType[0]));
            owner.ChangeState(ActionType.KnockedDown);
        }
    }
}
