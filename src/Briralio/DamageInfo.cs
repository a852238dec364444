/*
 * Carries one hit from attacker to target as a value type, so each copy carries its own attack
 * source. The hit sound is picked once, when the hit is built. GetAttackSource reads the
 * attacker's current position at each call, unless SetExternalAttackSource has fixed a position or
 * there is no attacker.
 */
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// One hit: who strikes, what is struck and how. The attack comes from the attacker's position
    /// unless an external source is given.
    /// </summary>
    public struct DamageInfo
    {
        public Actor attacker;
        public Prop hit;
        public int damage;
        public DamageType type;
        public bool isKnockdown;
        public SoundType hitSound;
        public int successiveHitCount;

        private Vector2 attackSource;
        private bool hasExternalAttackSource;

        /// <summary>
        /// With several hit sounds, one is picked at random.
        /// </summary>
        public DamageInfo(Actor attacker, Prop hit, int damage, DamageType type = DamageType.Standard, bool isKnockback = false, params SoundType[] hitSounds)
        {
            this.attacker = attacker;
            this.hit = hit;
            this.damage = damage;
            this.type = type;
            this.isKnockdown = isKnockback;
            // The integer Random.Range never returns its upper bound, so three sounds give an
            // index of 0, 1 or 2. An empty list gives None.
            this.hitSound = hitSounds.Length > 0 ? hitSounds[Random.Range(0, hitSounds.Length)] : SoundType.None;
            successiveHitCount = 0;
            attackSource = Vector2.zero;
            hasExternalAttackSource = false;
        }

        public DamageInfo(Actor attacker, Prop hit, int damage, DamageType type, Vector2 attackSource, bool isKnockdown, params SoundType[] hitSounds)
            : this(attacker, hit, damage, type, isKnockdown, hitSounds)
        {
            // This runs after the chained constructor has reset the source to zero, so the given
            // position replaces that zero.
            SetExternalAttackSource(attackSource);
        }

        public Vector2 GetAttackSource()
        {
            // With no attacker and no external source, this returns the zero vector set by the
            // constructor.
            if (hasExternalAttackSource || !attacker)
            {
                return attackSource;
            }
            return attacker.Position;
        }

        public void SetExternalAttackSource(Vector2 position)
        {
            attackSource = position;
            hasExternalAttackSource = true;
        }
    }
}
