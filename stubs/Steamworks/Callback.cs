// Stands in for Steamworks.NET's Callback<T>, written from the game's calls: SteamStatsAndAchievements
// registers its handlers with Callback<T>.Create(method) and SteamAPI.RunCallbacks delivers the answers of
// RequestCurrentStats and StoreStats to them.
using System;
using System.Collections.Generic;

namespace Steamworks
{
	public sealed class Callback<T>
	{
		public delegate void DispatchDelegate(T param);

		private readonly DispatchDelegate m_Func;

		private Callback(DispatchDelegate func)
		{
			m_Func = func;
		}

		public static Callback<T> Create(DispatchDelegate func)
		{
			Callback<T> callback = new Callback<T>(func);
			CallbackRegistry.Add(typeof(T), callback);
			return callback;
		}

		internal void Invoke(T param)
		{
			m_Func(param);
		}
	}

	/// <summary>The live Callback&lt;T&gt; registrations by answer type; SteamAPI.Shutdown drops them.</summary>
	internal static class CallbackRegistry
	{
		private static readonly Dictionary<Type, List<object>> s_Registered = new Dictionary<Type, List<object>>();

		internal static void Add(Type type, object callback)
		{
			if (!s_Registered.TryGetValue(type, out List<object> list))
				s_Registered[type] = list = new List<object>();
			list.Add(callback);
		}

		internal static void Dispatch<T>(T param)
		{
			if (!s_Registered.TryGetValue(typeof(T), out List<object> list))
				return;
			foreach (object callback in list.ToArray())
				((Callback<T>)callback).Invoke(param);
		}

		internal static void Clear()
		{
			s_Registered.Clear();
		}
	}
}
