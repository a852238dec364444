using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// Carries out specials: when one begins, it strikes every enemy of its owner that is on screen
    /// and vulnerable to specials, and stays active for a moment, during which no other special
    /// strikes.
    /// </summary>
    public class SpecialsManager : Singleton<SpecialsManager>
    {
        private const float SPECIAL_DURATION = 1f;

        private float timer;

        /// <summary>
        /// The manager is created on demand, so it listens before the first special begins.
        /// </summary>
        public static bool HasActiveSpecial
        {
            get
            {
                if (!IsInited)
                    Init();

                return instance.timer > 0f;
            }
        }

        protected override void AwakeSetup()
        {
            EventManager.AddGlobalListener<SpecialBeginEvent>(HandleOnSpecialBegin);
        }

        protected override void Destroy()
        {
            EventManager.RemoveGlobalListener<SpecialBeginEvent>(HandleOnSpecialBegin);
        }

        /// <summary>
        /// Game time stands still during a special, so the timer runs on unscaled time.
        /// </summary>
        private void Update()
        {
            timer -= Time.unscaledDeltaTime;
        }

        /// <summary>
        /// The damage is the owner's attack power for each special point spent, and knocks down.
        /// </summary>
        private void HandleOnSpecialBegin(SpecialBeginEvent e)
        {
            timer = SPECIAL_DURATION;

            Actor owner = e.m_Actor;
            for (int i = EntityManager.Count - 1; i >= 0; i--)
            {
                Entity other = EntityManager.m_Observers[i];
                if (owner.ShouldDamageIgnore(other, Entity.AttackDirection.None) || !other.IsVulnerableToSpecials())
                    continue;

                (other as Prop).Hit(new DamageInfo(owner, other as Prop, owner.AttackPower * e.Points, DamageType.Standard, true));
            }
        }
    }
}
