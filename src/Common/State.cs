/*
 * Base for every state in a StateMachine. It provides no-op lifecycle hooks plus flags that states
 * override to report busy, kickable and vulnerable status, and it is bound to its machine when
 * added.
 */
namespace Common
{
    public abstract class State<TEnum, T> where TEnum : struct
    {
        protected StateMachine<TEnum, T> fsm { get; private set; }

        protected State() {}

        protected State(StateMachine<TEnum, T> _fsm) : this()
        {
            SetFSM(_fsm);
        }

        public virtual void Enter(T owner) {}
        public virtual void Execute(T owner, float deltaTime) {}
        public virtual void Exit(T owner) {}
        public virtual void OnEvent (Briralio.FSMEventType eventId) {}

        public void SetFSM(StateMachine<TEnum, T> _fsm) 
        {
            fsm = _fsm;
        }

        public T GetOwner ()
        {
            // Throws until SetFSM or AddState has bound a machine.
            return fsm.Owner;
        }

        /// <summary>
        /// Drops the first six characters of the type name, so State_Roll shows as Roll; a name
        /// shorter than six characters throws.
        /// </summary>
        public virtual string GetStateName () { return GetType ().Name.Substring (6); }
        public virtual bool IsAttackBusy { get { return false; } }
        public virtual bool IsMoveBusy { get { return false; } }
        public virtual bool IsRollBusy { get { return IsAttackBusy; } }
        public virtual bool IsKickable { get { return false; } }
        public virtual bool IsVulnerable { get { return true; } }
        public virtual bool IsVulnerableToSpecials { get { return true; } }
    }
}
