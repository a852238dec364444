using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Briralio
{
	/// <summary>
	/// Loading screen of SceneManager's scene changes. FadeInAsync covers the screen and
	/// FadeOutAsync uncovers it, on unscaled time because time is paused while a scene loads. The
	/// audio listener is on only while the loading scene is the one open.
	/// </summary>
	public class HUDLoadingCanvas : MonoBehaviour
	{
		[SerializeField] private Graphic[] graphics;
		[SerializeField] private AudioListener audioListener;

		[Space]
		[SerializeField] private float fadeDuration = 0.25f;

		void Awake ()
		{
			SetAlpha(0f);
			EnableAudioListener(false);
		}

		public void EnableAudioListener (bool value)
		{
			audioListener.enabled = value;
		}

		public IEnumerator FadeInAsync ()
		{
			return FadeAsync(0f, 1f);
		}

		public IEnumerator FadeOutAsync ()
		{
			return FadeAsync(1f, 0f);
		}

		private IEnumerator FadeAsync (float from, float to)
		{
			for (float t = 0f; t < fadeDuration; t += Time.unscaledDeltaTime)
			{
				SetAlpha(Mathf.Lerp(from, to, t / fadeDuration));
				yield return null;
			}
			SetAlpha(to);
		}

		private void SetAlpha (float alpha)
		{
			for (int i = 0; i < graphics.Length; i++)
			{
				Color c = graphics[i].color;
				graphics[i].color = new Color(c.r, c.g, c.b, alpha);
			}
		}
	}
}
