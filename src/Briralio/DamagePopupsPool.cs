/*
 * Pool of UIDamagePopupAnim components; all pooling behaviour comes from ComponentPool.
 */
using UnityEngine;

namespace Briralio
{
	public class DamagePopupsPool : ComponentPool<UIDamagePopupAnim>
	{
	}
}
