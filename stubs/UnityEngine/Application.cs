// Stand-in for UnityEngine.Application: plain values the game reads (data folders settable by the host or a test).
using System;
using System.IO;

namespace UnityEngine
{
	public class Application
	{
		static string s_PersistentDataPath;
		static string s_StreamingAssetsPath;

		/// <summary>Settable (stand-in API); default: a "Briralio" folder under the temp dir.</summary>
		public static string persistentDataPath
		{
			get => s_PersistentDataPath ?? Path.Combine(Path.GetTempPath(), "Briralio");
			set => s_PersistentDataPath = value;
		}

		/// <summary>Settable (stand-in API); default: StreamingAssets in the output folder.</summary>
		public static string streamingAssetsPath
		{
			get => s_StreamingAssetsPath ?? Path.Combine(AppContext.BaseDirectory, "StreamingAssets");
			set => s_StreamingAssetsPath = value;
		}

		public static bool isEditor => false;
		public static bool isPlaying => true;
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage => SystemLanguage.English;
		public static string version => "1.0";

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		/// <summary>Raised for every message the engine's log handler prints (the remote console shows them).</summary>
		public static event LogCallback logMessageReceived;
		internal static void RaiseLogMessageReceived(string condition, string stackTrace, LogType type) => logMessageReceived?.Invoke(condition, stackTrace, type);

		internal static void ResetApplication()
		{
			s_PersistentDataPath = null;
			s_StreamingAssetsPath = null;
			targetFrameRate = -1;
		}
	}
}
