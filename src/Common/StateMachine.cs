/*
 * Generic finite state machine keyed by an enum. States are registered once per key, and while the
 * machine is activated an optional global state and one current state run each tick. Every switch
 * exits the old state before entering the new one. A default state, a previous state and a stack
 * of temporary blip states give three ways back. Activate must follow registering states and
 * setting a current one; Deactivate exits the current state and forgets the previous one.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Common
{
    public class StateMachine<TEnum, T> where TEnum : struct
    {
        ILogger m_Logger = new Logger (Debug.unityLogger);
        const string LOG_TAG_FORMAT = "StateMachine<{0}, {1}>";

        State<TEnum, T> defaultState;
        State<TEnum, T> previousState;
        State<TEnum, T> currentState;
        State<TEnum, T> globalState;

        Stack<State<TEnum, T>> revertHistoryStack;
        public T Owner { get; private set; }
        public bool IsActivated { get; private set; }
        protected Dictionary<TEnum, State<TEnum, T>> StateLookup { get; private set; }

        public StateMachine(T owner, State<TEnum, T> currentState = null,
            State<TEnum, T> previousState = null, State<TEnum, T> globalState = null)
        {
            // Errors sent through m_Logger stay silent unless logging is switched back on; the
            // error in RevertToPreviousState goes straight to Debug and bypasses this switch.
            m_Logger.logEnabled = false;
            StateLookup = new Dictionary<TEnum, State<TEnum, T>> (new FastEnumIntEqualityComparer<TEnum> ());
            revertHistoryStack = new Stack<State<TEnum, T>> ();

            Owner = owner;
            // The starting state also becomes the default until SetDefaultState replaces it.
            defaultState = currentState;
            this.currentState = currentState;
            this.previousState = previousState;
            this.globalState = globalState;
        }

        public void m_Update(float deltaTime)
        {
            if (IsActivated == false)
                return;

            // The global state ticks first, so if it changes state, the new current state already
            // executes in the same update.
            if (globalState != null)
            {
                globalState.Execute(Owner, deltaTime);
            }

            if (currentState != null)
            {
                currentState.Execute(Owner, deltaTime);
            }
        }

        public void Activate ()
        {
            // Activation fails with only a log, silent by default, when nothing is registered or
            // no current state is set, so callers must change state first.
            if (StateLookup.Count == 0)
            {
                m_Logger.LogError (GetLogTag (), "Can't activate FSM: FSM has no states");
                return;
            }
            else if (currentState == null)
            {
                m_Logger.LogError (GetLogTag (), "Can't activate FSM: No starting state has been defined");
                return;
            }

            IsActivated = true;
        }

        public void Deactivate ()
        {
            IsActivated = false;
            ClearState ();
        }

        private bool ShouldLog { get { return m_Logger.logEnabled; } }
        private string GetLogTag () { return string.Format(LOG_TAG_FORMAT, typeof(TEnum), typeof(T)); } 

        public void SetDefaultState(TEnum e) { defaultState = GetStateByID (e); }
        public void SetGlobalState(State<TEnum, T> s) { globalState = s; }

        public bool AddState(TEnum key, State<TEnum, T> value)
        {
            State<TEnum, T> s;
            // A duplicate key is rejected and the first state stays registered.
            if (StateLookup.TryGetValue (key, out s))
            {
                m_Logger.LogError (GetLogTag (), string.Format ("Can't add state: {0} state is already present", key)); 
                return false;
            }

            // Binding here is what lets a state use fsm and GetOwner.
            value.SetFSM (this);
            StateLookup.Add (key, value);
            return true;
        }

        public bool RemoveState(TEnum key)
        {
            return StateLookup.Remove(key);
        }

        private void ClearState ()
        {
            if (currentState != null)
                currentState.Exit (Owner);

            currentState = null;
            previousState = null;
        }

        public void ChangeState(State<TEnum, T> newState)
        {
            // Re-entering the same state keeps the older previous state but still runs its Exit
            // and then its Enter.
            if (currentState != newState)
                previousState = currentState;

            if (currentState != null)
                currentState.Exit(Owner);

            currentState = newState;
            // A null state, such as the result of an unknown key from GetStateByID, throws here
            // after the old state has already exited.
            currentState.Enter(Owner);
        }

        public void ChangeState(TEnum e) { ChangeState (GetStateByID (e)); }

        private void PushBlipState (State<TEnum, T> state)
        {
            // Pushing the state that is already running is ignored and leaves the stack unchanged.
            if (state == null || IsInState (state))
                return;

            // Example: from Idle, pushing Hit stores Idle, and a later RevertToPreviousState pops
            // it and returns to Idle.
            revertHistoryStack.Push(currentState);
            ChangeState (state);
        }

        public void PushBlipState (TEnum e) { PushBlipState (GetStateByID (e)); }

        public void RevertToPreviousState()
        {
            if (revertHistoryStack.Count > 0)
            {
                State<TEnum, T> lastState = revertHistoryStack.Pop();
                // A null entry, pushed when no state was current, is discarded and the previous
                // state is used instead.
                if (lastState != null)
                {
                    ChangeState(lastState);
                    return;
                }
            }

            if (previousState == null)
            {
                Debug.LogError("Attempting to revert to previous state, but no previous state has been defined");
                return;
            }

            ChangeState(previousState);
        }
        public void RevertToDefaultState()
        {
            if (defaultState == null)
            {
                m_Logger.LogError (GetLogTag (), "Attempting to revert to defaultState state, but no defaultState state has been defined");
                return;
            }

            ChangeState(defaultState);
        }

        public void NotifyEvent(Briralio.FSMEventType eventId)
        {
            if (IsActivated == false)
            {
                m_Logger.LogError (GetLogTag(), "Can't notify event: FSM is not active");
                return;
            }

            // Only the current state receives events; the global state does not.
            currentState.OnEvent (eventId);
        }

        public bool IsInState(State<TEnum, T> testState)
        {
            // With no current state the machine is in no state.
            return currentState != null && currentState.Equals(testState);
        }

        /// <summary>
        /// Unregistered keys count as not being in that state, without logging.
        /// </summary>
        public bool IsInState(TEnum e)
        {
            State<TEnum, T> s;
            if (StateLookup.TryGetValue (e, out s))
                return IsInState (s);

            return false;
        }

        public State<TEnum, T> GetStateByID(TEnum e)
        {
            State<TEnum, T> s = null;
            // Unknown keys log and return null; SetDefaultState stores that null, PushBlipState
            // ignores it and ChangeState throws on it.
            if (StateLookup.TryGetValue (e, out s) == false)
                m_Logger.LogError (GetLogTag (), string.Format ("<StateMachine::GetStateByID>:{0} trying to acquire a null state by ID, {1}",
                    Owner, e));

            return s;
        }

        public State<TEnum, T> GetCurrentState()    { return currentState; }
        public State<TEnum, T> GetDefaultState()     { return defaultState; }
        public State<TEnum, T> GetGlobalState()     { return globalState; }
        public State<TEnum, T> GetPreviousState()   { return previousState; }
        /// <summary>
        /// Throws when no state is current.
        /// </summary>
        public string GetNameOfCurrentState()       { return currentState.GetStateName (); }

        public string GetDictionaryString()
        {
            string debugString = "State Lookup:";
            foreach (KeyValuePair<TEnum, State<TEnum, T>> entry in StateLookup)
            {
                // The i tags render as italics in Unity rich text.
                debugString += string.Format ("\n •[{0}] <i>{1}</i>", entry.Key, entry.Value.ToString ());
            }

            return debugString;
        }
    }
}
