using Briralio;
using UnityEngine;
using UnityEngine.UI;

namespace Host
{
	/// <summary>
	/// The first scene, as the engine would load it: the SceneSetup object with the prefab references
	/// a scene hands it (the debug console with its panel, line pool, scrollbar, text, input field and
	/// CUDLR server; the SceneManager with its loading canvas). The art is blank.
	/// </summary>
	public static class FirstScene
	{
		/// <summary>
		/// Loads the scene: SceneSetup wakes at once, the rest follows in the next frames.
		/// </summary>
		public static GameObject Load(params GameObject[] parentlessPrefabs)
		{
			return Object.Instantiate(NewSceneSetupPrefab(parentlessPrefabs));
		}

		public static GameObject NewSceneSetupPrefab(params GameObject[] parentlessPrefabs)
		{
			GameObject go = EngineLoop.NewPrefab("Scene Setup");
			SceneSetup sceneSetup = go.AddComponent<SceneSetup>();
			Fields.Set(sceneSetup, "prefabs", new GameObject[0]);
			Fields.Set(sceneSetup, "parentlessPrefabs", parentlessPrefabs);
			Fields.Set(sceneSetup, "consolePrefab", NewConsolePrefab());
			return go;
		}

		/// <summary>
		/// The debug console prefab: the Console on the root, its panel as the first child (which
		/// opens and closes the console) holding the line pool, scrollbar, typed text and input field,
		/// and the CUDLR server prefab it copies under itself.
		/// </summary>
		public static Briralio.Console NewConsolePrefab()
		{
			GameObject root = EngineLoop.NewPrefab("Console");
			GameObject panel = NewChild(root, "Panel");
			panel.SetActive(false);

			TextPool textPool = NewChild(panel, "Lines").AddComponent<TextPool>();
			Fields.Set(textPool, "pooledComponentPrefab", NewConsoleLinePrefab());

			Briralio.Console console = root.AddComponent<Briralio.Console>();
			Fields.Set(console, "cudlrServer", EngineLoop.NewPrefab("CUDLR Server").AddComponent<CUDLR.Server>());
			Fields.Set(console, "textPoolPanel", textPool);
			Fields.Set(console, "scrollbar", NewChild(panel, "Scrollbar").AddComponent<Scrollbar>());
			Fields.Set(console, "typeText", NewChild(panel, "Type Text").AddComponent<Text>());
			Fields.Set(console, "inputField", NewChild(panel, "Input Field").AddComponent<InputField>());
			return console;
		}

		/// <summary>
		/// The persistent SceneManager with its loading canvas prefab: a fading image and an audio
		/// listener.
		/// </summary>
		public static GameObject NewSceneManagerPrefab()
		{
			GameObject canvas = EngineLoop.NewPrefab("Loading Canvas");
			HUDLoadingCanvas loading = canvas.AddComponent<HUDLoadingCanvas>();
			Fields.Set(loading, "graphics", new Graphic[] { NewChild(canvas, "Fade").AddComponent<Image>() });
			Fields.Set(loading, "audioListener", canvas.AddComponent<AudioListener>());

			GameObject go = EngineLoop.NewPrefab("Scene Manager");
			Fields.Set(go.AddComponent<SceneManager>(), "loadingCanvasPrefab", loading);
			return go;
		}

		/// <summary>
		/// One console line: a text with its background image below it.
		/// </summary>
		public static Text NewConsoleLinePrefab()
		{
			GameObject line = EngineLoop.NewPrefab("Console Line");
			Text text = line.AddComponent<Text>();
			NewChild(line, "Background").AddComponent<Image>();
			return text;
		}

		/// <summary>
		/// A GameObject parented under parent before anything is added to it, so that under a prefab
		/// it is part of the prefab.
		/// </summary>
		public static GameObject NewChild(GameObject parent, string name)
		{
			GameObject child = new GameObject(name);
			child.transform.SetParent(parent.transform, false);
			return child;
		}
	}
}
