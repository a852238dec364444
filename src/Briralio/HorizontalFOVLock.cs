using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Keeps the camera's horizontal view at the designed width on any aspect ratio: a narrower
	/// screen gets a taller orthographic view. YPosAddOn is the height added to the camera's y
	/// (CameraTrackHandler) so the bottom of the view stays on the ground.
	/// </summary>
	[RequireComponent(typeof(Camera))]
	public class HorizontalFOVLock : MonoBehaviour
	{
		[SerializeField] private float orthographicSize = 3f;
		[SerializeField] private float aspect = 16f / 9f;

		private Camera m_Camera;

		public float YPosAddOn { get; private set; }

		void Awake ()
		{
			m_Camera = GetComponent<Camera>();
		}

		void Update ()
		{
			m_Camera.orthographicSize = orthographicSize * aspect / m_Camera.aspect;
			YPosAddOn = m_Camera.orthographicSize - orthographicSize;
		}
	}
}
