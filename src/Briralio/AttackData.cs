using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// One attack of an attack set: its timing, power, reach and knockdown, the combo state it fits
    /// and the attacks that may follow it. The base reach bonus belongs to the actor, so it survives
    /// CopyValues and Clear.
    /// </summary>
    [Serializable]
    public class AttackData
    {
        [SerializeField] private AttackType attackType = AttackType.Normal;
        [SerializeField] private int power;
        [SerializeField] private float reach;
        [SerializeField] private float attackLength;
        [SerializeField] private float windupDuration;
        [SerializeField] private float cooldown;
        [SerializeField] private bool isKnockdown;
        [SerializeField] private SoundType hitSound;

        [Header("Combo")]
        [SerializeField] private int minHitCount;
        [SerializeField] private float maxDistance01 = 1f;
        [SerializeField] private List<AttackDataEntry> attacks = new List<AttackDataEntry>();

        private float baseReachBonus;

        public AttackType AttackType { get { return attackType; } }
        public int Power { get { return power; } }
        public float Reach { get { return baseReachBonus + reach; } }
        public float AttackLength { get { return attackLength; } }
        public float WindupDuration { get { return windupDuration; } }
        public float Cooldown { get { return cooldown; } }
        public SoundType HitSound { get { return hitSound; } }
        public List<AttackDataEntry> Attacks { get { return attacks; } }

        public AttackData() { }

        public AttackData(float baseReachBonus)
        {
            this.baseReachBonus = baseReachBonus;
        }

        public AttackData(AttackData copy)
        {
            baseReachBonus = copy.baseReachBonus;
            CopyValues(copy);
        }

        public bool IsKnockdown()
        {
            return isKnockdown;
        }

        /// <summary>
        /// Fits once the attacker has landed minHitCount successive hits and the target is within
        /// maxDistance01 of the reach (distance01 is 1 with no target).
        /// </summary>
        public bool IsValid(AttackInfo info, Entity target)
        {
            return info.hitCount >= minHitCount && info.distance01 <= maxDistance01;
        }

        public void Clear()
        {
            attackType = AttackType.Normal;
            power = 0;
            reach = 0f;
            attackLength = 0f;
            windupDuration = 0f;
            cooldown = 0f;
            isKnockdown = false;
            hitSound = SoundType.None;
            minHitCount = 0;
            maxDistance01 = 1f;
            attacks = new List<AttackDataEntry>();
        }

        public void CopyValues(AttackData other)
        {
            attackType = other.attackType;
            power = other.power;
            reach = other.reach;
            attackLength = other.attackLength;
            windupDuration = other.windupDuration;
            cooldown = other.cooldown;
            isKnockdown = other.isKnockdown;
            hitSound = other.hitSound;
            minHitCount = other.minHitCount;
            maxDistance01 = other.maxDistance01;
            attacks = other.attacks;
        }

        /// <summary>
        /// A multiplier of 2 halves the windup, the attack and the cooldown.
        /// </summary>
        public void ApplySpeedMultiplier(float multiplier)
        {
            windupDuration /= multiplier;
            attackLength /= multiplier;
            cooldown /= multiplier;
        }

        public void UpdatePower(int power)
        {
            this.power = power;
        }

        public void UpdateReach(float bonus)
        {
            baseReachBonus = bonus;
        }
    }
}
