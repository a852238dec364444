/*
 * Persists toggle settings to an INI file as "1" or "0" and applies them through GameManager and
 * ResolutionManager. Revert reads the stored values and pushes each one through SetToggleSetting.
 * Apply reads the live state back and writes it out, so setter changes persist only after Apply.
 * Current values come from live sources, mostly whether a real service is registered, not from a
 * cached copy. The comparer matches ToggleSettingType values directly and hashes their integer
 * value.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Briralio
{
	public class ToggleSettingTypeComparer : IEqualityComparer<ToggleSettingType>
	{
		public ToggleSettingTypeComparer () : base() {}

		public bool Equals (ToggleSettingType b1, ToggleSettingType b2)
		{
			return b1 == b2;
		}

		public int GetHashCode (ToggleSettingType bx)
		{
			return ((int) bx).GetHashCode();
		}
	}

	public class SettingsProvider_Standard : SettingsProvider
	{
		const string ON = "1";
		const string OFF = "0";

		public SettingsProvider_Standard () {}

		public override void Cleanup ()
		{
			
		}

		public override void Apply ()
		{
			IniUtility.IniWriteValue(IniUtility.Sections.Game, IniUtility.GameKeys.Music, GetToggleSettingValue(ToggleSettingType.Music) ? ON : OFF );
			IniUtility.IniWriteValue(IniUtility.Sections.Game, IniUtility.GameKeys.SFX, GetToggleSettingValue(ToggleSettingType.SFX) ? ON : OFF );
			IniUtility.IniWriteValue(IniUtility.Sections.Game, IniUtility.GameKeys.Popups, GetToggleSettingValue(ToggleSettingType.Popups) ? ON : OFF );
			// Friendly fire is written from GameManager's flag, not from GetToggleSettingValue,
			// which reads the INI value back.
			IniUtility.IniWriteValue(IniUtility.Sections.Game, IniUtility.GameKeys.FriendlyFire, GameManager.friendlyFire ? ON : OFF );

			IniUtility.IniWriteValue(IniUtility.Sections.System, IniUtility.SystemKeys.EnforceAspectRatio, GetToggleSettingValue(ToggleSettingType.EnforceAspect) ? ON : OFF);
			// VSync is stored as its numeric count rather than as on/off.
			IniUtility.IniWriteValue(IniUtility.Sections.System, IniUtility.SystemKeys.VSyncCount, QualitySettings.vSyncCount.ToString());
		}

		/// <summary>
		/// Fullscreen and VFX are neither read here nor written by Apply.
		/// </summary>
		public override void Revert ()
		{
			// Only an exact "1" counts as on, so a missing or malformed entry turns the setting
			// off.
			SetToggleSetting(ToggleSettingType.Music, IniUtility.IniReadValue(IniUtility.Sections.Game, IniUtility.GameKeys.Music) == ON);
			SetToggleSetting(ToggleSettingType.Popups, IniUtility.IniReadValue(IniUtility.Sections.Game, IniUtility.GameKeys.Popups) == ON);
			SetToggleSetting(ToggleSettingType.SFX, IniUtility.IniReadValue(IniUtility.Sections.Game, IniUtility.GameKeys.SFX) == ON);
			SetToggleSetting(ToggleSettingType.FriendlyFire, IniUtility.IniReadValue(IniUtility.Sections.Game, IniUtility.GameKeys.FriendlyFire) == ON);
			SetToggleSetting(ToggleSettingType.EnforceAspect, IniUtility.IniReadValue(IniUtility.Sections.System, IniUtility.SystemKeys.EnforceAspectRatio) == ON);

			int vSync = 0;
			// An unparsable value leaves vSyncCount unchanged. A parsed one is clamped, so a
			// stored 4 becomes 2.
			if(
				int.TryParse(IniUtility.IniReadValue(IniUtility.Sections.System, IniUtility.SystemKeys.VSyncCount), out vSync)) {
				vSync = Mathf.Clamp(vSync, 0, 2);
				QualitySettings.vSyncCount = vSync;
			}
		}

		public override bool GetToggleSettingValue (ToggleSettingType type)
		{
			switch(type) {
			case ToggleSettingType.SFX:
				// A feature counts as enabled when its locator does not report a null or default
				// service.
				return !ServiceLocator<SFXProvider>.IsNullOrDefaultService();
			case ToggleSettingType.Music:
				return !ServiceLocator<MusicProvider>.IsNullOrDefaultService();
			case ToggleSettingType.Popups:
				return !ServiceLocator<PopupProvider>.IsNullOrDefaultService();
			case ToggleSettingType.VFX:
				return !ServiceLocator<ParticleFXProvider>.IsNullOrDefaultService();
			case ToggleSettingType.FriendlyFire:
				// Friendly fire has no service, so its state is the stored INI value.
				return IniUtility.IniReadValue(IniUtility.Sections.Game, IniUtility.GameKeys.FriendlyFire) == ON;
			case ToggleSettingType.Fullscreen:
				return ResolutionManager.CurrentFullscreen;
			case ToggleSettingType.EnforceAspect:
				return ResolutionManager.FixedAspectRatio;
			default:
				// Types not listed fall through to the base, which reports true.
				return base.GetToggleSettingValue(type);
			}
		}

		public override void ToggleSetting (ToggleSettingType type)
		{
			// Flips from the live value, so with music enabled this calls SetMusic(false).
			SetToggleSetting(type, !GetToggleSettingValue(type));
		}

		public override void SetToggleSetting (ToggleSettingType type, bool value)
		{
			switch(type) {
			case ToggleSettingType.SFX:
				SetSFX(value);
				break;
			case ToggleSettingType.Music:
				SetMusic(value);
				break;
			case ToggleSettingType.Popups:
				SetPopups(value);
				break;
			case ToggleSettingType.FriendlyFire:
				SetFriendlyFire(value);
				break;
			case ToggleSettingType.VFX:
				SetVFX(value);
				break;
			case ToggleSettingType.Fullscreen:
				SetFullscreen(value);
				break;
			case ToggleSettingType.EnforceAspect:
				SetEnforceAspect(value);
				break;
			// Unhandled types are ignored.
			default:
				break;
			}
		}

		public override Action<bool> GetToggleTask (ToggleSettingType type)
		{
			switch(type) {
			case ToggleSettingType.SFX:
				// Hands back the same setter that SetToggleSetting would call, or null for
				// unhandled types.
				return SetSFX;
			case ToggleSettingType.Music:
				return SetMusic;
			case ToggleSettingType.Popups:
				return SetPopups;
			case ToggleSettingType.FriendlyFire:
				return SetFriendlyFire;
			case ToggleSettingType.Fullscreen:
				return SetFullscreen;
			case ToggleSettingType.VFX:
				return SetVFX;
			case ToggleSettingType.EnforceAspect:
				return SetEnforceAspect;
			default:
				return null;
			}
		}

		#region Setters

		private void SetFullscreen (bool value)
		{
			// Fullscreen is changed by toggling, so the toggle is called only when the requested
			// state differs from ResolutionManager's current one.
			if(value != ResolutionManager.CurrentFullscreen)
				Singleton<ResolutionManager>.instance.ToggleFullscreen();
		}

		private void SetSFX (bool value)
		{
			GameManager.SetSFX(value);
		}

		private void SetVFX (bool value)
		{
			GameManager.SetVFX(value);
		}

		private void SetMusic (bool value) 
		{
			GameManager.SetMusic(value);
		}

		private void SetFriendlyFire (bool value)
		{
			GameManager.SetFriendlyFire(value);
		}

		private void SetEnforceAspect (bool value)
		{
			GameManager.SetEnforceAspect(value);
		}


		private void SetPopups (bool value)
		{
			GameManager.SetPopups(value);
		}

		#endregion
	}
}
