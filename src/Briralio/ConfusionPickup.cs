/*
 * Pickup that applies a Confusion effect, tallied as confusion fungi.
 */
namespace Briralio {
    public sealed class ConfusionPickup : StatusEffectPickup<Confusion> {
        protected override bool IsAbleToPickup(Actor a) {
            // Besides the base checks, flies, moles and actors that are thrown, slammed or knocked
            // down cannot collect it.
            return base.IsAbleToPickup(a) 
                && a is not Fly
                && a is not Mole
                && !a.IsInState(ActionType.Thrown)
                && !a.IsInState(ActionType.Slammed)
                && !a.IsInState(ActionType.KnockedDown);
        }

        protected override SoundType m_PickupSoundType => SoundType.ConfusionPickup;
        protected override RecordType m_PickupRecordType => RecordType.CONFUSION_FUNGI_COLLECTED;
    }
}
