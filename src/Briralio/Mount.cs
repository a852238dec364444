/*
 * An actor that others can ride. Once it has a rider, each update moves it to the rider's position
 * and copies the rider's facing.
 */
using UnityEngine;

using Briralio;

namespace Briralio {
	public class Mount : Actor {

		public Actor m_Rider { get; private set; }
		[Space]
		[SerializeField] private float riderOffsetY = 1f;

		public float RiderOffsetY { get { return riderOffsetY; } }

		protected override void StartSetup () {
			base.StartSetup ();

			EnterStage ( EnterStageType.Appear );
		}

		public override void m_Update ( float deltaTime ) {
			base.m_Update ( deltaTime );

			if ( !m_Rider ) return;

			transform.position = new Vector3 ( m_Rider.Position.x, m_Rider.Position.y, transform.position.z );
			UpdateSpriteFlip ( m_Rider.ForwardDirMultiplier );
		}

		public void SetRider ( Actor a ) {
			// The mount refuses if it already has a rider or the actor is already mounted. When it
			// accepts, it links both sides.
			if ( m_Rider || a.m_Mount ) return;

			m_Rider = a;
			a.SetMount ( this );
		}

		public void ClearRider () {
			if ( !m_Rider ) return;

			// Both links are cleared, so the rider is released before this reference is dropped.
			m_Rider.SetMount ( null );
			m_Rider = null;
		}

		public override bool IsCapableOfBeingThrown () {
			return false;
		}

	}

}
