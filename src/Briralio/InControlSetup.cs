/*
 * Instantiates the InControl prefab once per run; the static field keeps the first copy, so later
 * instances of this component skip creating another.
 */
using InControl;
using UnityEngine;
namespace Briralio
{
	/// <summary>
	/// Responsible for bootstrapping the InControl framework.
	/// </summary>
	public class InControlSetup : MonoBehaviour
	{
		[SerializeField]
		private UnityEngine.GameObject inControlPrefab;
		private static UnityEngine.GameObject inControlInstance;
		private const string LOG_TAG = "InControl Setup";

		private void Awake()
		{
			if(!inControlInstance)
			{
				Debug.unityLogger.Log(LOG_TAG, "Setting up InControl...");
				inControlInstance = Instantiate(inControlPrefab);
			}
		}
	}
}
