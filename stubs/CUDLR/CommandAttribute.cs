// Stands in for CUDLR's CommandAttribute (the game's fork of the remote console), written from the game's
// calls: [Command("text", "help")], with runOnMainThread as a third bool, or the named requiresCheat: /
// isCheat: flags. Console finds the static methods carrying it; the attribute then holds the method, so a
// QueuedCommand (src/CUDLR/QueuedCommand.cs) can run it later.
using System;
using System.Reflection;

namespace CUDLR
{
	[AttributeUsage(AttributeTargets.Method, AllowMultiple = false)]
	public class CommandAttribute : Attribute
	{
		public string m_command;

		internal MethodInfo m_method;

		/// <summary>
		/// The help text and the flags are taken as the game writes them; nothing here reads them (every
		/// command runs on the main thread, and none is gated).
		/// </summary>
		public CommandAttribute(string cmd, string help, bool runOnMainThread = true, bool requiresCheat = false, bool isCheat = false)
		{
			m_command = cmd;
		}

		/// <summary>Calls the command's method, with the arguments when it takes them.</summary>
		internal void Invoke(string[] args)
		{
			if (m_method.GetParameters().Length == 1)
				m_method.Invoke(null, new object[] { args });
			else
				m_method.Invoke(null, null);
		}
	}
}
