using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	/// <summary>
	/// An actor's special points: one icon per point it can hold, lit for each point it has.
	/// </summary>
	public class HUDSpecial : MonoBehaviour
	{
		[SerializeField] private Image[] pointImages;

		[SerializeField] private Color emptyColor = new Color(1f, 1f, 1f, 0.25f);

		private Actor targetActor;

		public void SetTargetActor (Actor a)
		{
			targetActor = a;
			UpdateDisplay();
		}

		void Update ()
		{
			UpdateDisplay();
		}

		private void UpdateDisplay ()
		{
			if (!targetActor)
			{
				return;
			}

			for (int i = 0; i < pointImages.Length; i++)
			{
				pointImages[i].enabled = i < targetActor.MaxSpecialPoints;
				pointImages[i].color = i < targetActor.SpecialPoints ? Color.white : emptyColor;
			}
		}
	}
}
