/*
 * Abstract base for components that choose an Actor target: Start builds the Regulator from the
 * serialized delay and caches the Entity, and subclasses read those, LastChosenTarget and the
 * shared flag. The regulator is assigned only in Start, so subclasses use it after Start has run.
 */
using CUDLR;
using UnityEngine;

namespace Briralio
{
	[DisallowMultipleComponent]
	public abstract class TargetSystem : MonoBehaviour
	{
		protected Entity m_Entity { get; private set; }
		protected Actor LastChosenTarget { get; set; }

		/// <summary>
		/// Static, so this one flag pauses every subclass instance at once; ToggleAI flips it.
		/// </summary>
		protected static bool shouldUpdate = true;

		[SerializeField] private float minDelayBetweenChecks = 2f;
		protected Regulator    regulator;

		private void Start()
		{
			regulator = new Regulator( minDelayBetweenChecks );
			m_Entity = this.GetSafeComponent<Entity>();
		}
		public abstract Actor GetMostDesirableTarget();

		[Command( "targeting", "toggle ai targeting", true )]
		public static void ToggleAI()
		{
			shouldUpdate = !shouldUpdate;
			CUDLR.Console.Log( "TargetSystem updating = " + shouldUpdate );
		}
	}
}
