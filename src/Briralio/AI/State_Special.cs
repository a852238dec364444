/*
 * Runs a special move as a sub-machine of intro, effect and damage phases, restarted from the
 * intro on every entry. While it is active it registers a zero timescale modifier and keeps the
 * owner busy and invulnerable to hits and specials.
 */
using UnityEngine;
using Common;

namespace Briralio.AI
{
    public class State_Special : State<ActionType, Actor>
    {
        StateMachine<SpecialState, Actor> subFSM;

        public State_Special (Actor a)
        {
            subFSM = new StateMachine<SpecialState, Actor> (a);

            subFSM.AddState (SpecialState.Intro, new Special_Intro ());
            subFSM.AddState (SpecialState.Effect, new Special_Effect ());
            subFSM.AddState (SpecialState.Damage, new Special_Damage ());

            subFSM.SetDefaultState (SpecialState.Intro);
        }

        public override void Enter (Actor owner)
        {
            // Reverting first gives the sub-machine a current state, which Activate requires.
            subFSM.RevertToDefaultState ();
            subFSM.Activate ();
            ServiceLocator<TimescaleProvider>.GetService ().AddTimescaleMod (this, 0f);
        }

        public override void Execute (Actor owner, float deltaTime) 
        {
            // Unscaled time keeps the phase timers advancing even while the timescale is zero.
            subFSM.m_Update (Time.unscaledDeltaTime);
        }

        public override void Exit (Actor owner)
        {
            ServiceLocator<TimescaleProvider>.GetService ().RemoveTimescaleMod (this);
            // Deactivating runs the current phase's exit; in the damage phase that spends the
            // points and queues the end event.
            subFSM.Deactivate ();
        }

        public override bool IsAttackBusy { get { return true; } }
        public override bool IsMoveBusy { get { return true; } }
        public override bool IsVulnerable { get { return false; } }
        public override bool IsVulnerableToSpecials { get { return false; } }
        public override string GetStateName() { return base.GetStateName () + "\n" + subFSM.GetCurrentState ().GetStateName (); }
    }
}
