/*
 * Pickup that applies a Berserk effect, with its own sound, tallied as cherries.
 */
namespace Briralio {
    public sealed class BerserkPickup : StatusEffectPickup<Berserk> {
        protected override SoundType m_PickupSoundType => SoundType.BerserkPickup;
        protected override RecordType m_PickupRecordType => RecordType.CHERRIES_COLLECTED;
    }
}
