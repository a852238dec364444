/*
 * Bit flags for on/off settings, which combine with bitwise OR.
 */
using System;
namespace Briralio {
	[Flags]
	public enum ToggleSettingType {
		None = 0,
		Music = 1,
		SFX = 2,
		DamagePopups = 4,
		ComboPopups = 8,
		PickupPopups = 16,
		FriendlyFire = 32,
		VFX = 64,
		Fullscreen = 128,
		EnforceAspect = 256,
		/// <summary>
		/// 28 is 4 + 8 + 16, all three popup flags.
		/// </summary>
		Popups = 28,
	}
}
