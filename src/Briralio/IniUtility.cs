using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// The settings ini in the save folder: "[Section]" lines followed by "Key=Value" lines. Init
	/// reads it, or writes the defaults when there is none; every write saves the whole file.
	/// </summary>
	public static class IniUtility
	{
		public enum Sections
		{
			Game,
			System
		}

		public enum GameKeys
		{
			Music,
			SFX,
			Popups,
			FriendlyFire
		}

		public enum SystemKeys
		{
			EnforceAspectRatio,
			VSyncCount
		}

		private const string FILE_NAME = "Settings.ini";
		private const string ON = "1";
		private const string OFF = "0";
		private const string LOG_TAG = "Ini Utility";

		private static string path;
		private static Dictionary<Sections, Dictionary<string, string>> values;

		/// <summary>
		/// A first start (no file) has music, sound effects, popups and friendly fire on, and keeps
		/// the current vsync count.
		/// </summary>
		public static void Init()
		{
			path = Path.Combine(GameManager.GetSaveDirectory(), FILE_NAME);
			values = new Dictionary<Sections, Dictionary<string, string>>();

			if(!File.Exists(path))
			{
				IniWriteValue(Sections.Game, GameKeys.Music, ON);
				IniWriteValue(Sections.Game, GameKeys.SFX, ON);
				IniWriteValue(Sections.Game, GameKeys.Popups, ON);
				IniWriteValue(Sections.Game, GameKeys.FriendlyFire, ON);
				IniWriteValue(Sections.System, SystemKeys.EnforceAspectRatio, OFF);
				IniWriteValue(Sections.System, SystemKeys.VSyncCount, QualitySettings.vSyncCount.ToString());

				Debug.unityLogger.Log(LOG_TAG, "Default settings written to " + path);
				return;
			}

			// Lines before any known section, and lines without '=', are skipped.
			Dictionary<string, string> section = null;
			foreach(string line in File.ReadAllLines(path))
			{
				string text = line.Trim();
				Sections sectionName;
				if(text.StartsWith("[") && text.EndsWith("]"))
					section = Enum.TryParse(text.Substring(1, text.Length - 2), out sectionName) ? GetSection(sectionName) : null;
				else if(section != null && text.IndexOf('=') > 0)
					section[text.Substring(0, text.IndexOf('=')).Trim()] = text.Substring(text.IndexOf('=') + 1).Trim();
			}
		}

		/// <summary>
		/// The value of the key, or an empty string when the file has none.
		/// </summary>
		public static string IniReadValue(Sections section, Enum key)
		{
			string value;
			return GetSection(section).TryGetValue(key.ToString(), out value) ? value : string.Empty;
		}

		public static void IniWriteValue(Sections section, Enum key, string value)
		{
			GetSection(section)[key.ToString()] = value;

			List<string> lines = new List<string>();
			foreach(KeyValuePair<Sections, Dictionary<string, string>> pair in values)
			{
				lines.Add("[" + pair.Key + "]");
				foreach(KeyValuePair<string, string> entry in pair.Value)
					lines.Add(entry.Key + "=" + entry.Value);
			}
			File.WriteAllLines(path, lines);
		}

		private static Dictionary<string, string> GetSection(Sections section)
		{
			Dictionary<string, string> keys;
			if(!values.TryGetValue(section, out keys))
			{
				keys = new Dictionary<string, string>();
				values.Add(section, keys);
			}
			return keys;
		}
	}
}
