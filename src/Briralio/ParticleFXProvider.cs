using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Particle effects service. The bare class is the no-op provider: requests are ignored.
	/// </summary>
	public class ParticleFXProvider : Service
	{
		public ParticleFXProvider() : base()
		{
		}

		public override void Cleanup() {}

		public virtual void EnqueueEffect( ParticleType type, Vector2 position, int count = 1, bool flag = true ) {}
	}
}
