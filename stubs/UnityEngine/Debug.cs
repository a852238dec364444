// Stand-in for UnityEngine.Debug, ILogHandler, ILogger, Logger and LogType. Logs go to standard output as
// "LogType [tag] message" ("LogType message" without a tag), through Debug.unityLogger's handler, which the game may
// replace. Drawing calls draw nothing.
using System;

namespace UnityEngine
{
	public enum LogType
	{
		Error = 0,
		Warning = 2,
		Log = 3,
		Exception = 4
	}

	public interface ILogHandler
	{
		void LogFormat(LogType logType, Object context, string format, params object[] args);
		void LogException(Exception exception, Object context);
	}

	public interface ILogger : ILogHandler
	{
		ILogHandler logHandler { get; set; }
		bool logEnabled { get; set; }
		void Log(object message);
		void Log(string tag, object message);
		void Log(string tag, object message, Object context);
		void LogWarning(string tag, object message);
		void LogWarning(string tag, object message, Object context);
		void LogError(string tag, object message);
	}

	public class Logger : ILogger
	{
		public Logger(ILogHandler logHandler)
		{
			this.logHandler = logHandler;
			logEnabled = true;
		}

		public ILogHandler logHandler { get; set; }
		public bool logEnabled { get; set; }

		void Write(LogType logType, string tag, object message, Object context)
		{
			if (!logEnabled) return;
			// A tagged message is written as "[tag] message" here, where Unity's Logger writes
			// "tag: message"; this logger also has no log-type filter.
			if (tag == null) logHandler.LogFormat(logType, context, "{0}", message?.ToString() ?? "Null");
			else logHandler.LogFormat(logType, context, "[{0}] {1}", tag, message?.ToString() ?? "Null");
		}

		public void Log(object message) => Write(LogType.Log, null, message, null);
		public void Log(string tag, object message) => Write(LogType.Log, tag, message, null);
		public void Log(string tag, object message, Object context) => Write(LogType.Log, tag, message, context);
		public void LogWarning(string tag, object message) => Write(LogType.Warning, tag, message, null);
		public void LogWarning(string tag, object message, Object context) => Write(LogType.Warning, tag, message, context);
		public void LogError(string tag, object message) => Write(LogType.Error, tag, message, null);
		internal void Log(LogType logType, object message, Object context) => Write(logType, null, message, context);

		public void LogFormat(LogType logType, Object context, string format, params object[] args)
		{
			if (logEnabled) logHandler.LogFormat(logType, context, format, args);
		}

		public void LogException(Exception exception, Object context)
		{
			if (logEnabled) logHandler.LogException(exception, context);
		}
	}

	public class Debug
	{
		/// <summary>The engine's own handler: prints to standard output.</summary>
		sealed class ConsoleLogHandler : ILogHandler
		{
			public void LogFormat(LogType logType, Object context, string format, params object[] args)
			{
				string message = args == null || args.Length == 0 ? format : string.Format(format, args);
				System.Console.Out.WriteLine(logType + " " + message);
				Application.RaiseLogMessageReceived(message, string.Empty, logType);
			}

			public void LogException(Exception exception, Object context)
			{
				// Only prints the exception; unlike Unity, it does not raise
				// Application.logMessageReceived for it.
				System.Console.Out.WriteLine(LogType.Exception + " " + exception);
			}
		}

		static readonly ILogHandler s_DefaultHandler = new ConsoleLogHandler();
		static readonly Logger s_Logger = new Logger(s_DefaultHandler);

		public static ILogger unityLogger => s_Logger;

		public static void Log(object message) => s_Logger.Log(LogType.Log, message, null);
		public static void LogWarning(object message) => s_Logger.Log(LogType.Warning, message, null);
		public static void LogError(object message) => s_Logger.Log(LogType.Error, message, null);
		public static void LogError(object message, Object context) => s_Logger.Log(LogType.Error, message, context);
		public static void LogException(Exception exception, Object context) => s_Logger.LogException(exception, context);

		/// <summary>
		/// Draws nothing, unlike Unity, which draws the line in the Scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawLine(Vector3 start, Vector3 end, Color color, float duration) { }

		internal static void ResetLogger()
		{
			s_Logger.logHandler = s_DefaultHandler;
			s_Logger.logEnabled = true;
		}
	}
}
