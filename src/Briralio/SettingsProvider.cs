/*
 * Base settings service whose operations do nothing and report every toggle as on. Its constructor
 * calls Revert, so a subclass override runs before the subclass constructor body.
 */
using UnityEngine;
using System;

namespace Briralio
{
	public class SettingsProvider : Service
	{
		public SettingsProvider() : base()
		{
			Revert();
		}

		public override void Cleanup ()
		{
			
		}

		public virtual void Revert () { }
		public virtual void Apply () { }

		public virtual bool GetToggleSettingValue (ToggleSettingType type) { return true; }
		public virtual void ToggleSetting (ToggleSettingType type) { }
		public virtual void SetToggleSetting (ToggleSettingType type, bool value) { }
		public virtual Action<bool> GetToggleTask (ToggleSettingType type) { return null; }
	}
}
