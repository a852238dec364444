/*
 * Pickup that restores healAmount health, one point by default, to the collecting actor and
 * tallies it as acorns.
 */
using UnityEngine;

namespace Briralio {
    public class HealthPickup : Pickup {
        [Space]
        [SerializeField] private int healAmount = 1;

        public override void PickupEffect(Actor a) {
            a.ReplenishHealth(healAmount);
        }

        protected override SoundType m_PickupSoundType => SoundType.HealthPickup;
        protected override RecordType m_PickupRecordType => RecordType.ACORNS_COLLECTED;
    }
}
