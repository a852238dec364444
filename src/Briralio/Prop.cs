/*
 * Gives an entity health and a table of the actors attacking it, with the side each one holds.
 * Damage comes in through Hit, which adds a perk boost for player attackers, lowers health through
 * DepleteHealth, plays a sound and queues a HitEvent. It then either calls Death and fires OnKO,
 * or fires OnHit. Death deactivates the object and queues a DeathEvent, and every subscribed Prop
 * drops a dead or exiting actor from its table. Maximum health is the base value captured in
 * AwakeSetup plus achievement perks for some entity types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	public class Prop : Entity
	{
        public int AttackerCount => attackersLookup.Count;
        public override bool IsAlive { get { return Health > 0; } }
        public int Health { get { return health; } }
        /// <summary>
        /// Health divided by the perk-adjusted maximum, clamped to 0..1, so 30 of 40 gives 0.75,
        /// and a maximum of zero or less gives 0 instead of dividing by it.
        /// </summary>
        public float Health01
        {
            get
            {
                float max = GetMaxHealth();
                return Mathf.Clamp01((max > 0) ? health / max : 0);
            }
        }
		/// <summary>
		/// Until AwakeSetup copies the serialized health into baseMaxHealth, the field is 0 and
		/// this falls back to the current health.
		/// </summary>
		public int BaseMaxHealth
		{
			get
			{
				return (baseMaxHealth < 1) ? health : baseMaxHealth;
			}
		}

        [Space]
        [SerializeField] private int health = default;
        public event EventHandler OnHeal = default;
        public event EventHandler OnHurt = default;
        public event EventHandler<EventArgs<bool>> OnHit = default;
        public event EventHandler OnKO = default;
        public event EventHandler OnDyingGroan = default;

		public Dictionary<Actor, AttackSide> Attackers { get { return attackersLookup; } }

        private int baseMaxHealth;
        protected Actor lastAttacker;
        /// <summary>
        /// HasFreeAttackerSide compares the table size with this cap, and SetAttacker uses it to
        /// decide when to evict.
        /// </summary>
        private const int MAX_ATTACKERS = 2;
        protected Dictionary<Actor, AttackSide> attackersLookup = new Dictionary<Actor, AttackSide>(MAX_ATTACKERS);

        #region Unity Functions
        // Awake is called when the script instance is being loaded.
        protected override void AwakeSetup()
        {
            base.AwakeSetup();
            // Captures the inspector health as the base maximum, before any damage or perk can
            // change it.
            baseMaxHealth = health;
        }

        /// <summary>
        /// In play mode, tells every NPC in the attacker table to clear its target so none keeps
        /// chasing this object. The keys are copied to a list first; non-NPC keys become null
        /// entries, and Unity's bool check skips them.
        /// </summary>
        protected override void Destroy()
        {
            base.Destroy();
            if (!Application.isPlaying) return;
            List<NPC> attackerClears = new List<NPC>();

            foreach (KeyValuePair<Actor, AttackSide> d in attackersLookup)
            {
                NPC e = d.Key as NPC;
                attackerClears.Add(e);
            }

            for (int i = attackerClears.Count - 1; i >= 0; i--)
            {
                if (attackerClears[i]) attackerClears[i].ClearTarget();
                attackerClears.RemoveAt(i);
            }
        }

        // Start is called just before any of the Update methods is called the first time.
        protected override void StartSetup()
		{
			base.StartSetup();
		}

		protected override void Disable()
		{
			base.Disable();
			// Refills health to the perk-adjusted maximum each time this object is disabled,
			// including when Death deactivates it.
			health = GetMaxHealth();
		}
        #endregion

        #region Lifetime Events
        /// <summary>
        /// The global listeners are removed with the same handlers on unsubscribe, so the subscribe
        /// and unsubscribe calls must stay paired.
        /// </summary>
        protected override void SubscribeLifetimeEvents(bool shouldSubscribe)
		{
			base.SubscribeLifetimeEvents(shouldSubscribe);
            if (shouldSubscribe)
            {
                EventManager.AddGlobalListener<DeathEvent>(HandleOnDeath);
                EventManager.AddGlobalListener<ExitStageEvent>(HandleOnExitStage);
            }
            else
            {
                EventManager.RemoveGlobalListener<DeathEvent>(HandleOnDeath);
                EventManager.RemoveGlobalListener<ExitStageEvent>(HandleOnExitStage);
            }
		}

        /// <summary>
        /// Removing a dead actor frees its slot, so HasFreeAttackerSide and the side checks no
        /// longer count it.
        /// </summary>
        private void HandleOnDeath(DeathEvent e)
        {
            if (!e.Victim) return;
            if (!(e.Victim is Actor)) return;
            attackersLookup.Remove(e.Victim as Actor);
        }

        private void HandleOnExitStage(ExitStageEvent e)
        {
            if (!e.Victim) return;
            if (!(e.Victim is Actor)) return;
            attackersLookup.Remove(e.Victim as Actor);
        }
        #endregion

        #region Damage
        public virtual bool IsVulnerableToLungeBy(Actor attacker)
		{
			return true;
		}
		public virtual bool IsVulnerableToSlideBy(Actor attacker)
		{
			return true;
		}
		public virtual bool IsVulnerableToGroundPoundBy(Actor attacker)
		{
			return true;
		}
		/// <summary>
		/// Shockwave damage reaches only grounded targets and AirborneOnly only airborne ones;
		/// every other type always applies.
		/// </summary>
		protected bool IsVulnerableToDamageType(DamageType type)
		{
			switch (type)
			{
				case DamageType.Shockwave:
					if (!IsGrounded) return false;
					break;
				case DamageType.AirborneOnly:
					if (IsGrounded) return false;
					break;
				default: break;
			}
			return true;
		}
		public virtual void Hit(DamageInfo damageInfo)
		{
			// A target already at zero health ignores further hits, so Death and OnKO fire once
			// per knockout.
			if (Health <= 0) return;
			if (!IsVulnerableToDamageType(damageInfo.type)) return;
			
			lastAttacker = damageInfo.attacker;
			HitEffect();
			// The boost is written into damageInfo before depletion, so the queued HitEvent
			// carries the boosted amount. For example, 3 base damage with perks of 1 and 2 deals
			// 6.
			damageInfo.damage += GetDamageBoost(damageInfo.attacker);
			DepleteHealth(damageInfo.damage);
			damageInfo.hit = this;

			if (Health <= 0)
				PlayKnockOutSound();
			else
				PlayHitSound(damageInfo.hitSound, isKnockdown: damageInfo.isKnockdown);

			FireHitEvent(damageInfo);

			// Death runs before OnKO, so KO listeners see the object already deactivated and its
			// DeathEvent already queued.
			if (Health <= 0)
			{
				Death();
				FireOnKOHit();
			}
			else
			{
				FireOnHit(damageInfo.isKnockdown);
			}
		}
        protected int GetDamageBoost(Actor attacker)
        {
            // Non-player attackers never get a boost.
            if (!attacker || !attacker.IsPlayer) return 0;

            // This perk applies to every target type; the switch then adds one type-specific perk,
            // and unlisted types get only this one.
            int boost = ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_GRAY_SQUIRREL);

            switch (m_EntityType)
            {
                case EntityType.Beaver:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_BEAVERS);
                    break;
                case EntityType.ClubRat:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_CLUB_RATS);
                    break;
                case EntityType.Mole:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_MOLES);
                    break;
                case EntityType.MouseThief:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_MICE);
                    break;
                case EntityType.Porcupine:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_PORCUPINES);
                    break;
                case EntityType.Raccoon:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_RACCOONS);
                    break;
                case EntityType.RedSquirrel:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_RED_SQUIRRELS);
                    break;
                case EntityType.Snowman:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_FROSTYS);
                    break;
                case EntityType.SpearRat:
                    boost += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.KILL_SPEAR_RATS);
                    break;
            }
            return boost;
        }
		/// <summary>
		/// The result is clamped to 0..max, so overhealing stops at the maximum. HealEffect and
		/// OnHeal run even when nothing changes.
		/// </summary>
		internal void ReplenishHealth(int heal)
		{
			HealEffect();
			health += heal;
			health = Mathf.Clamp(health, 0, GetMaxHealth());
			OnHeal.Fire(this, EventArgs.Empty);
		}
		internal void ReplenishAllHealth()
		{
			ReplenishHealth(GetMaxHealth());
		}
		/// <summary>
		/// Clamping keeps health in 0..max: 5 health taking 8 damage ends at 0, and negative damage
		/// heals up to the maximum. OnHurt fires even for zero damage.
		/// </summary>
		internal void DepleteHealth(int damage)
		{
			health -= damage;
			health = Mathf.Clamp(health, 0, GetMaxHealth());
			OnHurt.Fire(this, EventArgs.Empty);
		}
		/// <summary>
		/// Routes through the heal or hurt path so the matching event fires; an equal value changes
		/// nothing and fires no event.
		/// </summary>
		internal void SetHealth(int hp)
		{
			if (hp > Health)
			{
				ReplenishHealth(hp - Health);
			}
			else if (hp < Health)
			{
				DepleteHealth(Health - hp);
			}
		}
		#endregion

		#region Attacks
		/// <summary>
		/// Unlike IsBeingTargetedBy, this also requires a real side, not None. The argument must be
		/// a non-null Actor, because Dictionary throws ArgumentNullException on a null key.
		/// </summary>
		public bool HasAttacker(Entity e)
		{
			AttackSide checkSide;
			return attackersLookup.TryGetValue(e as Actor, out checkSide) && checkSide != AttackSide.None;
		}
		public bool IsBeingTargetedBy(Entity e)
		{
			AttackSide checkSide;
			return attackersLookup.TryGetValue(e as Actor, out checkSide);
		}
		public bool IsBeingTargeted()
		{
			return attackersLookup.Count > 0;
		}
		public bool IsBeingTargeted(AttackSide side)
		{
			foreach (KeyValuePair<Actor, AttackSide> lookup in attackersLookup)
			{
				if (lookup.Value == side) return true;
            }
			return false;
		}
        /// <summary>
        /// True while fewer than MAX_ATTACKERS entries exist, whatever sides they hold.
        /// </summary>
        public bool HasFreeAttackerSide()
        {
            return attackersLookup.Count < MAX_ATTACKERS;
        }
        public void ClearAttacker(Actor a)
        {
            attackersLookup.Remove(a);
        }
        /// <summary>
        /// A known attacker keeps the requested side if it is free or already theirs, falls back to
        /// the opposite side, or else is dropped. A newcomer is added directly while the table has
        /// room.
        /// </summary>
        public void SetAttacker(Entity e, AttackSide side)
		{
            Actor actor = e as Actor;
            if (!actor) return;

            AttackSide atkSide;
            if (attackersLookup.TryGetValue(actor, out atkSide))
            {
                if (IsSideFree(actor, side))
                {
                    attackersLookup[actor] = side;
                }
                else if (IsSideFree(actor, side.GetOppositeAttackSide()))
                {
                    attackersLookup[actor] = side.GetOppositeAttackSide();
                }
                else
                    ClearAttacker(actor);
            }
            else if (attackersLookup.Count >= MAX_ATTACKERS) //	Attackers are full, so kick someone off
			{
				// With the table full, the newcomer is added only if a destroyed entry is found or
				// an NPC attacker stands farther away; otherwise nothing changes. Non-NPC
				// attackers are never evicted.
				float sqrDistance = (e.Position - Position).sqrMagnitude;

				//	Find the lousy attacker (unnecessarily nearby, far from target, maybe not attacking)

				foreach (KeyValuePair<Actor, AttackSide> lookup in attackersLookup)
				{
					//	For the time being, we will consider the Player the most heroic fighter, thereby unkickable
					if (!(lookup.Key is NPC)) continue; // This is only valid against specific NPCs
                    NPC target = lookup.Key as NPC;
					// The key passed the NPC type check, so false here means a destroyed Unity
					// object, which Unity's overloaded bool reports as false.
					if (!target)
					{
						attackersLookup.Remove(lookup.Key);
						attackersLookup.Add(actor, side); //	Lingering actor reference, safe to remove
						break;
					}
					// Squared distances keep the ordering of true distances without a square root.
					float targetSqrDistance = (target.Position - Position).sqrMagnitude;

					// Replace enemy if your distance is closer
					if (sqrDistance < targetSqrDistance) //	We have unlocked his most treasured fear, prepare extraction
					{
						target.ClearTarget(); //	You neither please nor touch the Prop
						attackersLookup.Add(actor, side);
						break;
					}
				}
			}
			else //	You now have a slobbering best buddy of your very own
			{
				attackersLookup.Add(actor, side);
			}
		}
		/// <summary>
		/// A side counts as free for an actor that already holds it; otherwise it is free only when
		/// no entry uses it.
		/// </summary>
		public bool IsSideFree(Actor a, AttackSide side)
		{
			AttackSide lookupSide;
			if (attackersLookup.TryGetValue(a, out lookupSide) && side == lookupSide) return true;
			return IsSideFree(side);
		}
		public bool IsSideFree(AttackSide side)
		{
			foreach (KeyValuePair<Actor, AttackSide> lookup in attackersLookup)
			{
				if (lookup.Value == side) return false;
			}
			return true;
		}
		/// <summary>
		/// Mathf.Sign returns 1 for zero, so a point exactly level with this object gives Right.
		/// </summary>
		public AttackSide GetClosestAttackSide(Vector2 refPoint)
		{
			return Mathf.Sign(refPoint.x - Position.x) < 0 ? AttackSide.Left : AttackSide.Right;
		}
		public AttackSide GetAttackSideClosestToCam()
		{
			return GetClosestAttackSide(GameCamera.Position);
		}
		/// <summary>
		/// Returns None when the table is full; otherwise the nearer side, or the opposite side if
		/// the nearer one is taken.
		/// </summary>
		public AttackSide GetAvailableAttackSide(Vector2 refPoint)
		{
			if (!HasFreeAttackerSide()) return AttackSide.None;
			AttackSide closestSide = refPoint.x < Position.x ? AttackSide.Left : AttackSide.Right;
			//	if the closest side is being use, return the opposite side
			return IsBeingTargeted(closestSide) ? closestSide.GetOppositeAttackSide() : closestSide;
		}
		#endregion

		#region Auxiliary Functions
		/// <summary>
		/// Knockdowns always play the kick sound and players always play Ow; only other hits use
		/// the sound passed in.
		/// </summary>
		protected virtual void PlayHitSound(SoundType type, bool isKnockdown = false)
		{
			if (isKnockdown)
				ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Kick, Position, 1f, 1f);
			else if (IsPlayer)
				ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Ow, Position, 1f, 1f);
			else
				ServiceLocator<SFXProvider>.GetService().EnqueueSound(type, Position, 1f, 1f);
		}
		internal virtual void PlayKnockOutSound()
		{
			ServiceLocator<SFXProvider>.GetService().EnqueueSound(SoundType.Hit_KO, Position, 1f, 1f);
		}
		internal void FireDeathGroanEvent()
		{
			OnDyingGroan.Fire();
		}
		/// <summary>
		/// Does nothing if the object is already inactive, so repeated calls queue at most one
		/// DeathEvent.
		/// </summary>
		internal virtual void Death()
		{
            if (!gameObject.activeInHierarchy) return;
            EventManager.QueueGlobalEvent(new DeathEvent(this, this));
            gameObject.SetActive(false);
		}
		/// <summary>
		/// Health is refilled before reactivation, and ReviveEvent is queued last.
		/// </summary>
		internal virtual void Revive()
		{
			ReplenishHealth(GetMaxHealth());
			gameObject.SetActive(true);
			EventManager.QueueGlobalEvent(new ReviveEvent(this, this));
		}
		internal void FireOnHit(bool isKnockdown)
		{
			OnHit.Fire(this, new EventArgs<bool>(isKnockdown));
		}
		protected void FireOnKOHit()
		{
			OnKO.Fire(this, EventArgs.Empty);
		}
		protected void FireHitEvent(DamageInfo info)
		{
			// The hit point is the center jittered by up to 0.3 units on each axis.
			EventManager.QueueGlobalEvent(new HitEvent(this, info, Center + new Vector2(UnityEngine.Random.Range(-0.3f, 0.3f), UnityEngine.Random.Range(-0.3f, 0.3f))));
		}
		/// <summary>
		/// For Grey, Cheeks and Red, two perk values are added to the base; all other types use the
		/// base alone.
		/// </summary>
		internal int GetMaxHealth()
		{
			int val = BaseMaxHealth;
			switch (m_EntityType)
			{
				case EntityType.Grey:
					val += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.BALANCE_IS_KEY);
					val += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.BALANCE_IS_KEY_PLUS);
					break;
				case EntityType.Cheeks:
					val += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.SIZE_MATTERS);
					val += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.SIZE_MATTERS_PLUS);
					break;
				case EntityType.Red:
					val += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.FIRE_AND_FURY);
					val += ServiceLocator<AchievementProvider>.GetService().GetPerkValue(AchievementID.FIRE_AND_FURY_PLUS);
					break;
				default: break;
			}
			return val;
		}
		/// <summary>
		/// Shown in a lime rich-text tag only when perks raise the maximum above the base.
		/// </summary>
		internal string GetMaxHealthString()
		{
			int val = GetMaxHealth();
			if (val > BaseMaxHealth)
				return string.Format("<color=lime>{0}</color>", val.ToString());
			return val.ToString();
		}
		#endregion

		#region Debug Only
		/// <summary>
		/// Draws a red marker one unit to each side that currently has an attacker.
		/// </summary>
		protected override void DrawGizmos()
		{
			base.DrawGizmos();
			Gizmos.color = Color.red;
			if (IsBeingTargeted(AttackSide.Left))
			{
				Gizmos.DrawWireSphere(transform.position - Vector3.right, 0.2f);
			}
			if (IsBeingTargeted(AttackSide.Right))
			{
				Gizmos.DrawWireSphere(transform.position + Vector3.right, 0.2f);
			}
		}
		#endregion
	}
}
