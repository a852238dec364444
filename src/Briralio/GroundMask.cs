using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// DEPRECATED -- moved to Avatar. DO NOT USE. (2)
	/// </summary>
	[DisallowMultipleComponent]
	public class GroundMask : MonoBehaviour
	{
		[SerializeField]
		private SpriteMask maskPrefab = null;
		private SpriteMask maskInstance;

		private void Start()
		{
			Debug.LogError("Clean this up!");
			maskInstance = Instantiate<SpriteMask>(maskPrefab, transform);
			maskInstance.transform.localPosition = Vector3.zero;
		}
	}
}
