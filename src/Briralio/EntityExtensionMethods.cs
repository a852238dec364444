using UnityEngine;
using System.Collections.Generic;
#if UNITY_EDITOR
using Sirenix.OdinInspector;
#endif

namespace Briralio
{
	public static class EntityExtensionMethods
	{
		private const float UP_DOWN_BASE_RANGE = 0.275f;

		#region Damage
		public static bool DamageSphere(this Actor actor, DamageType type, Entity.AttackDirection attackDir)
		{
			return DamageSphere(actor, actor.AttackPower, type, attackDir, 1, 1).Count > 0;
		}
		public static List<Entity> DamageSphere(this Actor actor, int damage, DamageType type, Entity.AttackDirection attackDir, float distMultiplier, float upDownMultiplier = 1)
		{
			hits.Clear();
			bool hasHit = false;

			for (int i = 0; i < EntityManager.Count; i++)
			{
				Entity other = EntityManager.m_Observers[i];
				if (actor.ShouldDamageIgnore(other, attackDir)) continue;

				if (actor.IsInRange(other, attackDir, UP_DOWN_BASE_RANGE * upDownMultiplier, distMultiplier))
				{
					hits.Add(other);
					Hit(actor, other, damage, ref hasHit, type);
				}
			}

			return hits;
		}
		public static bool DamageSphere(this Entity entity, int damage, Entity.AttackDirection attackDir, float distMultiplier, float upDownMultiplier = 1)
		{
			Actor actor = entity as Actor;
			return actor && DamageSphere(actor, damage, attackDir, distMultiplier, upDownMultiplier);
		}
		public static bool DamageSphere(this Actor actor, int damage, Entity.AttackDirection attackDir = Entity.AttackDirection.None, float distMultiplier = 1f, float upDownMultiplier = 1)
		{
			bool hasHit = false; // Potentially set true by Hit(), which is nested in here

			for (int i = 0; i < EntityManager.Count; i++)
			{
				Entity other = EntityManager.m_Observers[i];
				if (actor.ShouldDamageIgnore(other, attackDir)) continue;

				if (actor.IsInRange(other, attackDir, UP_DOWN_BASE_RANGE * upDownMultiplier, distMultiplier))
				{
					Hit(actor, other, damage, ref hasHit);
				}
			}

			return hasHit;
		}
		public static bool DamageSphere_Thrown(this Actor thrower, Actor thrown, Entity.AttackDirection attackDir, float distMultiplier, float upDownMultiplier = 1)
		{
			bool hasHit = false;

			thrower.damageInfo.isKnockdown = true;

			for (int i = 0; i < EntityManager.Count; i++)
			{
				Entity other = EntityManager.m_Observers[i];
				if (thrown.ShouldDamageIgnore(other, attackDir)) continue;

				if (thrown.IsInRange(other, attackDir, UP_DOWN_BASE_RANGE * upDownMultiplier, distMultiplier))
				{
					Hit(thrower, other, thrown.AttackPower, ref hasHit);
				}
			}
			return hasHit;
		}
		private static void Hit(Actor aggressor, Entity hit, int damage, ref bool hasHit, DamageType damageType = DamageType.Standard)
		{
			AttackType type = aggressor.GetLastAttackData().AttackType;
			switch (type)
			{
				case AttackType.Kick:
					Kickable kickable = hit as Kickable;
					if (kickable)
					{
						kickable.Kick(aggressor);
						return;
					}
					break;
				default:
					break;
			}

			hasHit = true;
			aggressor.damageInfo.type = damageType;
			aggressor.damageInfo.damage = damage;
			aggressor.damageInfo.hit = hit as Prop;
			aggressor.damageInfo.successiveHitCount = aggressor.attackInfo.hitCount;

			(hit as Prop).Hit(aggressor.damageInfo);
			if (!hit.IsAlive)
			{
				aggressor.attackInfo.hitCount = 0;
			}
		}
		public static bool IsInRange(this Entity e, Entity other, Entity.AttackDirection dir, float upDownBase, float distMultiplier)
		{
			return Mathf.Abs(e.Position.y - other.Position.y) <= upDownBase 
				&& e.GetYOffset() + e.GetHeight() * e.AttackJumpReachMultiplier >= other.GetYOffset()
				&& e.GetYOffset() <= other.GetYOffset() + other.GetHeight() * other.AttackJumpReachMultiplier
				&& Mathf.Abs(other.Position.x - e.Position.x) <= e.GetAttackRange(other, dir, distMultiplier);
		}
		#endregion

		private static List<Entity> hits = new List<Entity>();
	}
}
