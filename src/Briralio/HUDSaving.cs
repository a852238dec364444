/*
 * Shows a saving indicator: every global serialize event re-enables the component, and Update then
 * shifts the hue channel of a private material copy each frame until the timer runs out.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	public class HUDSaving : PersistentSingleton<HUDSaving>
	{
		[SerializeField] private Image image;

		protected override void Enable ()
		{
			image.enabled = true;
		}

		protected override void Disable ()
		{
			image.enabled = false;
		}

		Vector4 hsva = new Vector4();
		float timer = 0f;

		Material materialInstance;

		const string HSVA_ADJUST = "_HSVAAdjust";
		const float MINIMUM_DURATION = 1f;
		const float HSVA_SPEED = .5f;

		protected override void AwakeSetup ()
		{
			base.AwakeSetup();

			// Copies the material so hue changes stay on this image instead of on every user of
			// the shared asset.
			materialInstance = Instantiate<Material>(image.material);
			image.material = materialInstance;

			SerializationProvider.OnSerializeGlobal += SerializationProvider_OnSerializeGlobal;
		}

		protected override void Destroy ()
		{
			SerializationProvider.OnSerializeGlobal -= SerializationProvider_OnSerializeGlobal;
		}

		void SerializationProvider_OnSerializeGlobal (object sender, System.EventArgs e)
		{
			timer = MINIMUM_DURATION;
			enabled = true;
		}

		void Update ()
		{
			// The timer drains by this halved delta, so MINIMUM_DURATION of 1 lasts about 2
			// unscaled seconds.
			float delta = Time.unscaledDeltaTime * HSVA_SPEED;
			hsva.x += delta;
			image.material.SetVector(HSVA_ADJUST, hsva);

			if (timer <= 0f)
			{
				enabled = false;
			}
			else
			{
				timer -= delta;
			}
		}
	}
}
