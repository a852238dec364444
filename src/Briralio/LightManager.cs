/*
 * Tints the scene's ambient light and the main camera background from requests sent through global
 * events. Each sender may register one color; the earliest still-active sender's color is the
 * target, or the inspector default when no requests remain. m_Update, called from outside, eases
 * the current ambient toward that target, and each stage-ready event snaps it to black so the new
 * stage fades in from black.
 */
using System.Collections.Generic;
using UnityEngine;
namespace Briralio
{
	/// <summary>
	/// Responsible for processing queues of lighting requests.
	/// </summary>
	public class LightManager : Singleton<LightManager>
	{
		/// <summary>
		/// Order in which to process lighting requests.
		/// </summary>
		private static List<object> affectorKeys = new List<object>();
		/// <summary>
		/// Key-value map of lighting requests.
		/// </summary>
		private static Dictionary<object, Color> affectorLookup = new Dictionary<object, Color>();
		/// <summary>
		/// Target used when no requests are active.
		/// </summary>
		[SerializeField]
		private UnityEngine.Color defaultAmbient = UnityEngine.Color.white;

		#region Lifetime
		protected override void AwakeSetup()
		{
			EventManager.AddGlobalListener<StageReadyEvent>(HandleStageReady);
			EventManager.AddGlobalListener<AmbientAffectorBeginEvent>(HandleOnAmbientAffectorBegin);
			EventManager.AddGlobalListener<AmbientAffectorEndEvent>(HandleOnAmbientAffectorEnd);
		}
		private void Start()
		{
		}
		protected override void Destroy()
		{
			EventManager.RemoveGlobalListener<StageReadyEvent>(HandleStageReady);
			EventManager.RemoveGlobalListener<AmbientAffectorBeginEvent>(HandleOnAmbientAffectorBegin);
			EventManager.RemoveGlobalListener<AmbientAffectorEndEvent>(HandleOnAmbientAffectorEnd);
		}
		public static void m_Update(float deltaTime)
		{
			instance.UpdateAmbientLight(deltaTime);
		}
		#endregion

		private void UpdateAmbientLight(float deltaTime)
		{
			// deltaTime is used as the lerp factor, so at 0.02 s the light covers 2% of the
			// remaining gap per call; a step of 1 s or more jumps straight to the target.
			RenderSettings.ambientLight = Color.Lerp(RenderSettings.ambientLight, GetTargetAmbientLight(), deltaTime);

			if(Camera.main)
			{
				Camera.main.backgroundColor = RenderSettings.ambientLight;
			}
		}

		#region Event Listeners
		private void HandleOnAmbientAffectorBegin(AmbientAffectorBeginEvent e)
		{
			// A sender already in the list is ignored, so it keeps its first color and its place
			// in the order.
			if(affectorKeys.Contains(e.Sender))
				return;

			affectorKeys.Add(e.Sender);
			affectorLookup.Add(e.Sender, e.m_Color);
		}
		private void HandleOnAmbientAffectorEnd(GameEvent e)
		{
			// Removing a sender that is not present leaves both collections unchanged.
			affectorKeys.Remove(e.Sender);
			affectorLookup.Remove(e.Sender);
		}
		/// <summary>
		/// Reset every light responses back to defaults.
		/// </summary>
		private void HandleStageReady(StageReadyEvent e)
		{
			RenderSettings.ambientLight = Color.black;

			if(Camera.main)
			{
				Camera.main.backgroundColor = RenderSettings.ambientLight;
			}
		}
		#endregion

		/// <summary>
		/// Determines the target ambient light based on queued requests.
		/// </summary>
		private Color GetTargetAmbientLight()
		{
			if(affectorLookup.Count == 0)
				return defaultAmbient;

			// The earliest active request wins; later requests take effect only after every
			// earlier one has ended.
			return affectorLookup[affectorKeys[0]];
		}
	}
}
