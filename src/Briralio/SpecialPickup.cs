/*
 * Pickup collectable only by players or grey squirrels that grants ability points and heals ten
 * health per point plus an achievement perk bonus.
 */
using UnityEngine;

namespace Briralio {
    public sealed class SpecialPickup : Pickup {
        private const int HEAL_MULTIPLIER = 10;

        [SerializeField] private int amount = 1;

        protected override bool IsAbleToPickup(Actor a) {
            // The type check runs before the base checks.
            return a != null
                && (a is GreySquirrel || a.IsPlayer)
                && base.IsAbleToPickup(a);
        }

        public override void PickupEffect(Actor a) {
            a.AddAbilityPoint(amount);
            a.ReplenishHealth(GetHealAmount());
        }

        protected override SoundType m_PickupSoundType => SoundType.SpecialPickup;
        protected override SoundType m_RevealSoundType => SoundType.FungiReveal;
        protected override RecordType m_PickupRecordType => RecordType.SPECIAL_FUNGI_COLLECTED;

        /// <summary>
        /// Example: amount 1 and perk value 2 heal 1 × 10 + 2 = 12.
        /// </summary>
        private int GetHealAmount() {
            var legacyPerkValue = ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.COLLECT_SPECIAL_FUNGI);
            return (amount * HEAL_MULTIPLIER) + legacyPerkValue;
        }
    }
}
