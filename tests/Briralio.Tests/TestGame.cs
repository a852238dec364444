using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using Briralio;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The shared test harness. Each test begins with Reset (a fresh engine, data folder and game
/// static state), builds what it needs the way a scene or prefab would hold it (Boot for the first
/// scene, Set for serialized fields) and drives the game with Frames.
/// The scene and prefab builders give the same shape as the host's first scene.
/// </summary>
public static class TestGame
{
	private static List<StaticField> staticSnapshot;
	private static StringWriter logWriter;

	static TestGame()
	{
		// The console's remote server gets a free port of its own, away from the game's default
		// and from other test runs on this machine.
		if (Environment.GetEnvironmentVariable("CUDLR_PORT") == null)
		{
			TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
			listener.Start();
			int port = ((IPEndPoint)listener.LocalEndpoint).Port;
			listener.Stop();
			Environment.SetEnvironmentVariable("CUDLR_PORT", port.ToString());
		}
	}

	/// <summary>
	/// Everything written to standard output (the game's logs) since the last Reset.
	/// </summary>
	public static string Log { get { return logWriter == null ? string.Empty : logWriter.ToString(); } }

	#region Reset
	/// <summary>
	/// Ends every object, forgets the input devices, gives the game a fresh empty data folder,
	/// starts a new log, and puts the game's static state (singletons, services, event bus,
	/// managers' registries...) back as it was before any game code ran.
	/// </summary>
	public static void Reset()
	{
		EngineLoop.Reset();
		// The same random rolls on every run.
		UnityEngine.Random.InitState(1);
		InControl.InputManager.Reset();

		string dataFolder = Path.Combine(Path.GetTempPath(), "briralio-tests", Guid.NewGuid().ToString("N"));
		Directory.CreateDirectory(dataFolder);
		Application.persistentDataPath = dataFolder;

		logWriter = new StringWriter();
		System.Console.SetOut(TextWriter.Synchronized(logWriter));

		ResetStatics();
	}

	/// <summary>
	/// Static fields of the game's own types get back the value they had once their type was
	/// initialized, and the arrays and collections held there get back their first contents.
	/// </summary>
	private static void ResetStatics()
	{
		if (staticSnapshot == null)
			staticSnapshot = TakeStaticSnapshot();

		foreach (StaticField entry in staticSnapshot)
		{
			if (entry.value is Array array)
				Array.Copy((Array)entry.contents, array, array.Length);
			else if (entry.value is IDictionary dictionary)
			{
				dictionary.Clear();
				foreach (DictionaryEntry item in (IDictionary)entry.contents)
					dictionary.Add(item.Key, item.Value);
			}
			else if (entry.value is IList list)
			{
				list.Clear();
				foreach (object item in (IList)entry.contents)
					list.Add(item);
			}
			else if (entry.value != null && entry.value.GetType().Namespace == "System.Collections.Generic")
				entry.value.GetType().GetMethod("Clear", Type.EmptyTypes)?.Invoke(entry.value, null);

			entry.field.SetValue(null, entry.value);
		}
	}

	private class StaticField
	{
		public FieldInfo field;
		public object value;
		public object contents;
	}

	private static List<StaticField> TakeStaticSnapshot()
	{
		// The game's types, with the closed generic bases they use (Singleton<GameManager>,
		// ComponentPool<Text>...) and a service locator for every service type. The CUDLR console
		// compiled into the game is a stand-in and keeps its state.
		var types = new HashSet<Type> { typeof(Singleton<SteamManager>) };
		foreach (Type type in typeof(GameManager).Assembly.GetTypes())
		{
			if (type.ContainsGenericParameters || (type.Namespace != null && type.Namespace.StartsWith("CUDLR")))
				continue;

			types.Add(type);
			for (Type b = type.BaseType; b != null; b = b.BaseType)
				if (b.IsGenericType && !b.ContainsGenericParameters)
					types.Add(b);

			if (typeof(Service).IsAssignableFrom(type))
				types.Add(typeof(ServiceLocator<>).MakeGenericType(type));
		}

		var snapshot = new List<StaticField>();
		foreach (Type type in types)
		{
			try
			{
				RuntimeHelpers.RunClassConstructor(type.TypeHandle);
			}
			catch (TypeInitializationException)
			{
				continue;
			}

			foreach (FieldInfo field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
			{
				if (field.IsLiteral || field.IsInitOnly)
					continue;

				object value = field.GetValue(null);
				object contents = null;
				if (value is Array array)
					contents = array.Clone();
				else if (value is IDictionary dictionary)
					contents = new Hashtable(dictionary);
				else if (value is IList list)
					contents = new ArrayList(list);
				snapshot.Add(new StaticField { field = field, value = value, contents = contents });
			}
		}
		return snapshot;
	}
	#endregion

	#region Boot
	/// <summary>
	/// Loads the first scene the way the host does: the SceneSetup object of a scene, with its
	/// console prefab, and the given prefabs as its parentless prefabs. Returns after the frames in
	/// which SceneSetup has started everything (the services are registered in the first).
	/// </summary>
	public static GameObject Boot(params GameObject[] parentlessPrefabs)
	{
		GameObject sceneSetup = Host.FirstScene.Load(parentlessPrefabs);
		Frames(2 + parentlessPrefabs.Length);
		return sceneSetup;
	}

	public static void Frames(int n)
	{
		EngineLoop.RunFrames(n);
	}

	/// <summary>
	/// A GameObject parented under parent before anything is added to it (part of a prefab when
	/// the parent is).
	/// </summary>
	public static GameObject NewChild(GameObject parent, string name)
	{
		return Host.FirstScene.NewChild(parent, name);
	}
	#endregion

	/// <summary>
	/// Sets a serialized field, as the editor does when a scene or prefab is saved.
	/// </summary>
	public static void Set(object target, string field, object value)
	{
		Host.Fields.Set(target, field, value);
	}
}
