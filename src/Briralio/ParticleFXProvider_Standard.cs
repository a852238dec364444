using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Emits effects through the ParticleSystemHandler of each ParticleType. The handlers come with
	/// the scene's prefabs, each named after its ParticleType.
	/// </summary>
	public class ParticleFXProvider_Standard : ParticleFXProvider
	{
		const string CLONE_SUFFIX = "(Clone)";

		private Dictionary<ParticleType, ParticleSystemHandler> handlerLookup = new Dictionary<ParticleType, ParticleSystemHandler>();

		public ParticleFXProvider_Standard() : base()
		{
		}

		public override void Cleanup()
		{
			handlerLookup.Clear();
		}

		public override void EnqueueEffect( ParticleType type, Vector2 position, int count = 1, bool flag = true )
		{
			ParticleSystemHandler handler = GetHandler( type );
			if (handler)
				handler.Emit( position, count );
		}

		private ParticleSystemHandler GetHandler( ParticleType type )
		{
			// A cached handler left behind by a scene change compares equal to null and is looked up again.
			ParticleSystemHandler handler;
			if (handlerLookup.TryGetValue( type, out handler ) && handler)
				return handler;

			string handlerName = type.ToString();
			foreach (ParticleSystemHandler item in Object.FindObjectsOfType<ParticleSystemHandler>())
			{
				if (item.name.Replace( CLONE_SUFFIX, string.Empty ) == handlerName)
				{
					handlerLookup[type] = item;
					return item;
				}
			}

			return null;
		}
	}
}
