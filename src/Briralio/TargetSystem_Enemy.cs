/*
 * Prefers the closest vulnerable free player and falls back to the closest vulnerable player of
 * any kind. It re-queries only when targeting is on and the regulator is ready; otherwise it
 * returns the cached target.
 */
using UnityEngine;

namespace Briralio
{
	[DisallowMultipleComponent]
	public class TargetSystem_Enemy : TargetSystem
	{
		public override Actor GetMostDesirableTarget()
		{
			if ( !shouldUpdate || regulator.IsReady() == false )
			{
				return LastChosenTarget;
			}

			Actor targ = EntityManager.GetClosestVulnerableFreePlayer( m_Entity.Position );
			if ( !targ )
			{
				targ = EntityManager.GetClosestVulnerablePlayer( m_Entity.Position );
			}

			LastChosenTarget = targ;
			return LastChosenTarget;
		}
	}
}
