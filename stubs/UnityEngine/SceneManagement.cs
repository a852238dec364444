// Stand-in for UnityEngine.SceneManagement (SceneManager, Scene, LoadSceneMode). Scenes are named holders of root
// GameObjects; the build list is <output>/ProjectSettings/BuildScenes.txt (one name a line, in build order). Loading a
// scene (single) ends the objects of the scenes it replaces (not DontDestroyOnLoad ones), makes the new, empty scene
// active; what a scene holds is put in by the code, the host or a test.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	internal sealed class SceneData
	{
		public string name;
		public int buildIndex;
	}

	public struct Scene
	{
		internal readonly SceneData m_Data;

		internal Scene(SceneData data) { m_Data = data; }

		public string name => m_Data?.name;
		public int buildIndex => m_Data != null ? m_Data.buildIndex : -1;
	}

	public class SceneManager
	{
		static readonly List<SceneData> s_Loaded = new List<SceneData>();
		static readonly List<Action> s_Pending = new List<Action>();
		static List<string> s_BuildList;
		static SceneData s_Active;
		static SceneData s_DontDestroy;

		internal static SceneData ActiveSceneData
		{
			get
			{
				if (s_Active == null && s_Loaded.Count == 0) ResetScenes();
				return s_Active;
			}
		}
		internal static SceneData DontDestroyScene => s_DontDestroy ?? (s_DontDestroy = new SceneData { name = "DontDestroyOnLoad", buildIndex = -1 });

		static List<string> BuildList
		{
			get
			{
				if (s_BuildList == null)
				{
					s_BuildList = new List<string>();
					string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "BuildScenes.txt");
					if (File.Exists(path))
						foreach (string line in File.ReadAllLines(path))
							if (line.Trim().Length > 0) s_BuildList.Add(line.Trim());
				}
				return s_BuildList;
			}
		}

		public static Scene GetActiveScene() => new Scene(ActiveSceneData);

		public static bool SetActiveScene(Scene scene)
		{
			if (scene.m_Data == null || !s_Loaded.Contains(scene.m_Data)) return false;
			s_Active = scene.m_Data;
			return true;
		}

		public static Scene GetSceneByBuildIndex(int buildIndex) => new Scene(s_Loaded.Find(s => s.buildIndex == buildIndex));

		/// <summary>
		/// The load happens at once: the replaced scenes end and the new scene is active when the
		/// call returns, whereas Unity's LoadScene finishes the load on the next frame.
		/// </summary>
		public static void LoadScene(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => Load(IndexOf(sceneName), mode);
		public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => Load(sceneBuildIndex, mode);

		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) => LoadAsync(IndexOf(sceneName), mode);
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode = LoadSceneMode.Single) => LoadAsync(sceneBuildIndex, mode);

		/// <summary>
		/// Any loaded scene is unloaded when the queue runs, the last one included, which leaves no
		/// active scene; Unity refuses to unload the last loaded scene.
		/// </summary>
		public static AsyncOperation UnloadSceneAsync(string sceneName)
		{
			SceneData data = s_Loaded.Find(s => s.name == sceneName);
			if (data == null) return null;
			var op = new AsyncOperation();
			s_Pending.Add(() => { Unload(data); op.isDone = true; });
			return op;
		}

		static int IndexOf(string sceneName)
		{
			int index = BuildList.IndexOf(sceneName);
			if (index < 0) Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
			return index;
		}

		static AsyncOperation LoadAsync(int index, LoadSceneMode mode)
		{
			if (!Check(index)) return null;
			var op = new AsyncOperation();
			s_Pending.Add(() => { Load(index, mode); op.isDone = true; });
			return op;
		}

		static bool Check(int index)
		{
			if (index >= 0 && index < BuildList.Count) return true;
			if (index >= 0) Debug.LogError("Scene with build index " + index + " couldn't be loaded because it has not been added to the build settings.");
			return false;
		}

		static void Load(int index, LoadSceneMode mode)
		{
			if (!Check(index)) return;
			if (mode == LoadSceneMode.Single)
			{
				foreach (SceneData old in s_Loaded.ToArray())
					EndScene(old);
				s_Loaded.Clear();
			}
			var data = new SceneData { name = BuildList[index], buildIndex = index };
			s_Loaded.Add(data);
			if (mode == LoadSceneMode.Single || s_Active == null) s_Active = data;
		}

		static void Unload(SceneData data)
		{
			EndScene(data);
			s_Loaded.Remove(data);
			if (s_Active == data) s_Active = s_Loaded.Count > 0 ? s_Loaded[0] : null;
		}

		static void EndScene(SceneData data)
		{
			foreach (GameObject go in EngineLoop.s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.transform.m_Parent == null && !go.m_IsPrefab && (go.m_Scene ?? s_Active) == data)
					EngineLoop.EndGameObject(go);
		}

		/// <summary>Carries out the queued async loads and unloads (called at the start of a frame).</summary>
		internal static void RunPending()
		{
			Action[] pending = s_Pending.ToArray();
			s_Pending.Clear();
			foreach (Action a in pending) a();
		}

		/// <summary>Drops every scene and leaves an empty active scene named "Boot"; rereads the build list.</summary>
		internal static void ResetScenes()
		{
			s_Loaded.Clear();
			s_Pending.Clear();
			s_BuildList = null;
			s_DontDestroy = null;
			s_Active = new SceneData { name = "Boot", buildIndex = BuildList.IndexOf("Boot") };
			s_Loaded.Add(s_Active);
		}
	}
}
