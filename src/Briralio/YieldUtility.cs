using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Shared yield instructions, so coroutines do not allocate a new one for each wait.
	/// </summary>
	public static class YieldUtility
	{
		public static readonly WaitForEndOfFrame EndOfFrame = new WaitForEndOfFrame();

		private static Dictionary<float, WaitForSeconds> waitLookup = new Dictionary<float, WaitForSeconds>();

		/// <summary>
		/// A scaled-time wait of the given seconds, made once per distinct duration.
		/// </summary>
		public static WaitForSeconds Get(float seconds)
		{
			WaitForSeconds wait;
			if(!waitLookup.TryGetValue(seconds, out wait))
			{
				wait = new WaitForSeconds(seconds);
				waitLookup.Add(seconds, wait);
			}
			return wait;
		}
	}
}
