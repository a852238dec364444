using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// A damage popup kept in DamagePopupsPool.
	/// </summary>
	public class UIDamagePopupAnim : MonoBehaviour
	{
	}
}
