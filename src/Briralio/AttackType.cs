using UnityEngine;

namespace Briralio
{
	// Specifies a type of attack.
	public enum AttackType
	{
		/// <summary>
		/// 0 means no attack. The other values are distinct kinds, not flags.
		/// </summary>
		None = 0,
		Normal = 1,
		Kick = 2,
		Throw = 3,
		Powerhouse = 4
	}
}
