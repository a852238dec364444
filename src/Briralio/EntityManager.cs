using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Registry of every enabled Entity (each one adds itself in OnEnable and leaves in OnDisable),
	/// with the lookups the game makes over them. Each frame it updates the entities that are ready,
	/// in scaled time, so a paused game passes them a zero delta.
	/// </summary>
	public class EntityManager : Singleton<EntityManager>
	{
		public static List<Entity> m_Observers { get; private set; } = new List<Entity>();

		public static int Count { get { return m_Observers.Count; } }

		/// <summary>
		/// The entities to update this frame, copied so that entities enabled or disabled during the
		/// updates do not disturb the loop.
		/// </summary>
		private List<Entity> updateList = new List<Entity>();

		private void Update()
		{
			float deltaTime = Time.deltaTime;

			updateList.Clear();
			updateList.AddRange(m_Observers);

			for(int i = 0; i < updateList.Count; i++)
			{
				if(updateList[i] && updateList[i].IsReadyForUpdate)
					updateList[i].m_Update(deltaTime);
			}
		}

		#region Registry
		public static void EnqueueObserver(Entity e)
		{
			if(!m_Observers.Contains(e))
				m_Observers.Add(e);
		}

		public static void RemoveObserver(Entity e)
		{
			m_Observers.Remove(e);
		}
		#endregion

		#region Lookups
		public static Entity GetEntityByID(int id)
		{
			return m_Observers.Find(e => e.m_ID == id);
		}

		public static Entity GetEntityByCollider(Collider2D c)
		{
			return m_Observers.Find(e => e.m_Collider == c);
		}

		public static Actor GetActorByCollider(Collider2D c)
		{
			return GetEntityByCollider(c) as Actor;
		}

		/// <summary>
		/// The first registered entity of type T, alive only when onlyAlive is set.
		/// </summary>
		public static T GetEntity<T>(bool onlyAlive) where T : Entity
		{
			for(int i = 0; i < m_Observers.Count; i++)
			{
				T e = m_Observers[i] as T;
				if(e && (!onlyAlive || e.IsAlive))
					return e;
			}
			return null;
		}

		/// <summary>
		/// The entity of type T closest to from (from itself excluded), alive only when onlyAlive is
		/// set.
		/// </summary>
		public static T GetClosestEntity<T>(Entity from, bool onlyAlive) where T : Entity
		{
			T closest = null;
			float closestSqrDistance = float.MaxValue;
			for(int i = 0; i < m_Observers.Count; i++)
			{
				T e = m_Observers[i] as T;
				if(!e || e == from || (onlyAlive && !e.IsAlive))
					continue;

				float sqrDistance = (e.Position - from.Position).sqrMagnitude;
				if(sqrDistance < closestSqrDistance)
				{
					closest = e;
					closestSqrDistance = sqrDistance;
				}
			}
			return closest;
		}

		/// <summary>
		/// The closest living player in a vulnerable state with a free attacker side, or null.
		/// </summary>
		public static Actor GetClosestVulnerableFreePlayer(Vector2 position)
		{
			return GetClosestVulnerableActor<Player>(position, true);
		}

		public static Actor GetClosestVulnerablePlayer(Vector2 position)
		{
			return GetClosestVulnerableActor<Player>(position, false);
		}

		public static Actor GetClosestVulnerableNonPlayer(Vector2 position)
		{
			return GetClosestVulnerableActor<NPC>(position, false);
		}

		private static Actor GetClosestVulnerableActor<T>(Vector2 position, bool onlyFree) where T : Actor
		{
			Actor closest = null;
			float closestSqrDistance = float.MaxValue;
			for(int i = 0; i < m_Observers.Count; i++)
			{
				T a = m_Observers[i] as T;
				if(!a || !a.IsAlive || !a.IsInVulnerableState() || (onlyFree && !a.HasFreeAttackerSide()))
					continue;

				float sqrDistance = (a.Position - position).sqrMagnitude;
				if(sqrDistance < closestSqrDistance)
				{
					closest = a;
					closestSqrDistance = sqrDistance;
				}
			}
			return closest;
		}
		#endregion
	}
}
