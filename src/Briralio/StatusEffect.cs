using System;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// A timed effect on an actor. m_Update returns false once it has run out, and the actor then
    /// drops it.
    /// </summary>
    [Serializable]
    public class StatusEffect
    {
        [SerializeField] private float duration = 5f;

        protected Actor actor;
        private float timer;

        public float Duration { get { return duration; } }

        public void SetActor(Actor a)
        {
            actor = a;
        }

        public void Begin()
        {
            timer = duration;
            OnBegin();
        }

        public bool m_Update(float deltaTime)
        {
            timer -= deltaTime;
            if (timer > 0f)
            {
                return true;
            }

            OnEnd();
            return false;
        }

        /// <summary>
        /// Ends at the next update.
        /// </summary>
        public void ForceEnd()
        {
            timer = 0f;
        }

        public void AppendDuration(float seconds)
        {
            timer += seconds;
        }

        protected virtual void OnBegin() { }
        protected virtual void OnEnd() { }
    }
}
