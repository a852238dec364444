using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	/// <summary>
	/// Health bar following one actor. It shows while the component is enabled, which is how
	/// HUDBossHealth shows and hides a boss's bar.
	/// </summary>
	public class HUDHealth : MonoBehaviour
	{
		[SerializeField] protected Image fillImage;

		[Space]
		[SerializeField] private Graphic[] graphics;

		protected Actor targetActor;

		public void SetTargetActor (Actor a)
		{
			targetActor = a;
			UpdateDisplay();
		}

		void OnEnable ()
		{
			SetGraphicsEnabled(true);
		}

		void OnDisable ()
		{
			SetGraphicsEnabled(false);
		}

		void Update ()
		{
			UpdateDisplay();
		}

		protected virtual void UpdateDisplay ()
		{
			// A destroyed actor leaves the bar as it last was.
			if (!targetActor)
			{
				return;
			}

			fillImage.fillAmount = targetActor.Health01;
		}

		private void SetGraphicsEnabled (bool value)
		{
			for (int i = 0; i < graphics.Length; i++)
			{
				graphics[i].enabled = value;
			}
		}
	}
}
