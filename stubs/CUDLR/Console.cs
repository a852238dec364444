// Stands in for CUDLR's Console (the game's fork of the remote console), written from the game's calls:
// Run(line) runs one of the game's [Command] static methods, Log(text) raises OnChange (the in-game Console
// mirrors it; the game's log messages are logged too), and the "clear" command raises OnClear. The Server
// (Server.cs) hands it the lines it receives.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace CUDLR
{
	public static class Console
	{
		public static event Action<string> OnChange;
		public static event EventHandler OnClear;

		/// <summary>The [Command] static methods of this assembly (the game's), longest command text first.</summary>
		private static readonly List<CommandAttribute> s_Commands = FindCommands();

		/// <summary>The game's log messages show in the console, as its commands' output does.</summary>
		static Console()
		{
			UnityEngine.Application.logMessageReceived += (condition, stackTrace, type) => Log(condition);
		}

		private static List<CommandAttribute> FindCommands()
		{
			List<CommandAttribute> commands = new List<CommandAttribute>();
			foreach (Type type in typeof(Console).Assembly.GetTypes())
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Static | BindingFlags.DeclaredOnly))
				{
					CommandAttribute command = method.GetCustomAttribute<CommandAttribute>();
					if (command == null)
						continue;
					command.m_method = method;
					commands.Add(command);
				}
			}
			return commands.OrderByDescending(c => c.m_command.Length).ToList();
		}

		public static void Log(string str)
		{
			OnChange?.Invoke(str);
		}

		public static void Run(string str)
		{
			QueuedCommand queued = Find(str);
			Run(queued, str);
		}

		/// <summary>
		/// The command the line begins with (the longest command text that is the whole line or is
		/// followed by a space), with the rest of the line split on spaces; no command when none fits.
		/// </summary>
		internal static QueuedCommand Find(string line)
		{
			QueuedCommand queued = new QueuedCommand();
			line = (line ?? string.Empty).Trim();
			foreach (CommandAttribute command in s_Commands)
			{
				if (line == command.m_command || line.StartsWith(command.m_command + " ", StringComparison.Ordinal))
				{
					queued.command = command;
					queued.args = line.Substring(command.m_command.Length).Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
					break;
				}
			}
			return queued;
		}

		/// <summary>Runs a found command, or answers that the line names none.</summary>
		internal static void Run(QueuedCommand queued, string line)
		{
			if (queued.command == null)
			{
				if (!string.IsNullOrWhiteSpace(line))
					Log("Unknown command: " + line.Trim());
				return;
			}

			try
			{
				queued.command.Invoke(queued.args);
			}
			catch (TargetInvocationException e)
			{
				Log("Command " + queued.command.m_command + " failed: " + e.InnerException.Message);
			}
		}

		[Command("clear", "clears the console")]
		private static void Clear()
		{
			OnClear?.Invoke(null, EventArgs.Empty);
		}
	}
}
