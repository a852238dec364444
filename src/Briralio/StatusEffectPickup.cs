/*
 * Generic pickup that applies its serialized status effect of type T to the collector.
 */
using UnityEngine;

namespace Briralio {
    public abstract class StatusEffectPickup<T> : Pickup where T : StatusEffect {
        [Space]
        [SerializeField] private T statusEffect;

        public override void PickupEffect(Actor a) {
            a.ApplyStatusEffect(statusEffect);
        }
    }
}
