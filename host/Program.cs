using System;
using System.Collections.Concurrent;
using System.Diagnostics;
using System.IO;
using System.Threading;
using UnityEngine;

namespace Host
{
	/// <summary>
	/// The start: does the engine's part and no more. It sets the data folder, loads the first scene,
	/// runs the frame loop at 60 frames a second in real time, passes each line of standard input on
	/// as a key press (a KeyCode name, held for one frame), and quits on the end of input or `quit`.
	/// </summary>
	public static class Program
	{
		private const float FRAME_TIME = 1f / 60f;
		private const string QUIT = "quit";

		public static int Main()
		{
			Application.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Briralio");
			Directory.CreateDirectory(Application.persistentDataPath);

			ConcurrentQueue<string> lines = new ConcurrentQueue<string>();
			Thread reader = new Thread(() =>
			{
				string line;
				while ((line = System.Console.In.ReadLine()) != null)
					lines.Enqueue(line.Trim());
				lines.Enqueue(QUIT);
			});
			reader.IsBackground = true;
			reader.Start();

			FirstScene.Load(FirstScene.NewSceneManagerPrefab());

			Stopwatch clock = Stopwatch.StartNew();
			long frame = 0;
			while (true)
			{
				KeyCode key = KeyCode.None;
				if (lines.TryDequeue(out string line) && line.Length > 0)
				{
					if (line == QUIT)
						break;
					if (!Enum.TryParse(line, true, out key))
						System.Console.WriteLine("Unknown key: " + line);
				}

				if (key != KeyCode.None)
					Input.SetKey(key, true);
				EngineLoop.RunFrame(FRAME_TIME);
				if (key != KeyCode.None)
					Input.SetKey(key, false);

				frame++;
				int wait = (int)(frame * FRAME_TIME * 1000 - clock.ElapsedMilliseconds);
				if (wait > 0)
					Thread.Sleep(wait);
			}

			EngineLoop.Broadcast("OnApplicationQuit");
			EngineLoop.RunFrame(FRAME_TIME);
			return 0;
		}
	}
}
