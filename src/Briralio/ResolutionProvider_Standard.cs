/*
 * Applies resolution and fullscreen changes by passing them straight to Unity's Screen API. The
 * methods here keep no state of their own, so each call takes effect only through the engine.
 */
using UnityEngine;
using System.Collections;

namespace Briralio
{
	public class ResolutionProvider_Standard : ResolutionProvider, IService
	{
		public ResolutionProvider_Standard() : base()
		{

		}

		public override void Cleanup ()
		{
			
		}

		/// <summary>
		/// The current Screen.fullScreen flag is passed through, so only the size changes and the
		/// display mode stays as it is.
		/// </summary>
		public override void SetResolution (int width, int height) 
		{
			Screen.SetResolution(width, height, Screen.fullScreen);
		}

		public override void SetResolution (int width, int height, bool fullScreen)
		{
			Screen.SetResolution(width, height, fullScreen);
		}

		public override void SetFullscreen (bool value)
		{
			Screen.fullScreen = value;
		}

		IEnumerator SetResolutionAfterResize (Vector2 r) 
		{
			int maxTime = 5; //seconds
			float time = Time.time;

			yield return null;
			yield return null;

			int lastW = Screen.width;
			int lastH = Screen.height;

			while(Time.time - time < maxTime) {
				if(lastW != Screen.width || lastH != Screen.height) {
					Debug.Log("Resize! " + Screen.width + "x" + Screen.height);
					SetResolution((int)r.x, (int)r.y, Screen.fullScreen);
					yield break;
				}
				yield return null;
			}

			FireOnChangeEvent();

			Debug.Log("End waiting");
		}

	}
}
