/*
 * Holds only serialized configuration behind read-only getters. Nothing here copies the attacks,
 * so a caller that changes an AttackData through a returned reference changes the instance stored
 * here.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
    /// <summary>
    /// An actor's attacks: the normal combo list, checked in order, and the single attacks.
    /// </summary>
    [Serializable]
    public class AttackSetData
    {
        /// <summary>
        /// Kept apart from each AttackData. AttackData's constructor that takes a bonus can receive
        /// it, and Reach adds it to the attack's own reach.
        /// </summary>
        [SerializeField] private float baseReachBonus;
        /// <summary>
        /// Starts as an empty list, so a newly created set has no combo attacks instead of null.
        /// </summary>
        [SerializeField] private List<AttackDataEntry> attacks = new List<AttackDataEntry>();

        [Space]
        [SerializeField] private AttackData powerAttack;
        [SerializeField] private AttackData jumpAttack;
        [SerializeField] private AttackData groundPoundAttack;
        [SerializeField] private AttackData slideAttack;
        [SerializeField] private AttackData lungeAttack;
        [SerializeField] private AttackData swiftKickAttack;
        [SerializeField] private AttackData heftableHurl;

        public List<AttackDataEntry> Attacks { get { return attacks; } }
        public AttackData PowerAttack { get { return powerAttack; } }
        public AttackData JumpAttack { get { return jumpAttack; } }
        public AttackData GroundPoundAttack { get { return groundPoundAttack; } }
        public AttackData SlideAttack { get { return slideAttack; } }
        public AttackData LungeAttack { get { return lungeAttack; } }
        public AttackData SwiftKickAttack { get { return swiftKickAttack; } }
        public AttackData HeftableHurl { get { return heftableHurl; } }

        public float GetBaseReachBonus()
        {
            return baseReachBonus;
        }
    }
}
