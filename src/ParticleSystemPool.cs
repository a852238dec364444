/*
 * Pool of ParticleSystem components that also counts a system as ready whenever it is not playing.
 */
using UnityEngine;

public class ParticleSystemPool : ComponentPool<ParticleSystem>
{
	protected override bool IsReady(ParticleSystem test)
	{
		return !test.isPlaying || base.IsReady(test);
	}

	public ParticleSystem GetFirstComponent()
	{
		return this.pooledComponents.Count > 0 ? this.pooledComponents[0] : null;
	}
}
