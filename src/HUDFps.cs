/*
 * Shows frame-rate figures taken from unscaled frame time. Each frame it writes one sample into a
 * ring buffer of frameRange entries and recomputes the average, highest and lowest values over the
 * whole buffer. These appear in up to three texts, each colored by the first matching threshold in
 * coloring. The static showFPS flag is shared by every instance; the "fps" console command flips
 * it and refreshes all of them.
 */
using UnityEngine;
using UnityEngine.UI;

using CUDLR;

public class HUDFps : MonoBehaviour
{
	public static bool showFPS = true;

	#region Public_Fields
	public Text highFPSText;
	public Text averageFPSText;
	public Text lowFPSText;

	public int frameRange = 60;
	#endregion

	#region Private_Fields
	[System.Serializable]
	private struct FPSColor
	{
		public Color color;
		/// <summary>
		/// Display picks the first entry whose minimum the value reaches, so entries must be listed
		/// from the highest minimum to the lowest.
		/// </summary>
		public int minimumFPS;
	}
	
	[SerializeField]
	private FPSColor[] coloring;
	private int[] fpsBuffer;
	private int fpsBufferIndex;

	private float timeleft;
	private float fps;
	private string formatString;
	#endregion

	#region Public_Properties
	public int FPS { get; private set; }

	public int AverageFPS { get; private set; }

	public int HighestFPS { get; private set; }

	public int LowestFPS { get; private set; }
	#endregion

	private void InitializeBuffer()
	{
		// A frame range of zero or less is raised to 1 so the buffer and the average's divisor are
		// never zero.
		if (frameRange <= 0)
			frameRange = 1;

		fpsBuffer = new int[frameRange];
		fpsBufferIndex = 0;
	}

	public void UpdateActiveState()
    {
		// The component runs only when showing is on and an average text exists; the texts
		// themselves follow the flag.
		enabled = showFPS && averageFPSText;
		if(averageFPSText)
			averageFPSText.enabled = showFPS;
		if(highFPSText)
			highFPSText.enabled = showFPS;

		if (lowFPSText)
			lowFPSText.enabled = showFPS;
    }

	private void Start()
	{
		// Each Start sets the shared flag to on only in the editor, so the latest instance to
		// start decides for all of them.
		showFPS = Application.isEditor;
		UpdateActiveState();

		if (!averageFPSText)
		{
			UnityEngine.Debug.Log("UtilityFramesPerSecond needs a Text component!");
			enabled = false;
			return;
		}

	}

	private void SubscribeEvents(bool shouldSubscribe)
	{
		if (shouldSubscribe)
		{

		}
		else
		{

		}
	}

	private void Display(Text label, int fps)
	{
		label.text = fps.ToString();
		for (int i = 0; i < coloring.Length; i++)
		{
			if (fps >= coloring[i].minimumFPS)
			{
				label.color = coloring[i].color;
				break;
			}
		}
	}

	// Update is called once per frame
	void Update()
	{
		// The buffer is rebuilt when frameRange changes at runtime, and the rebuild drops old
		// samples.
		if (fpsBuffer == null || fpsBuffer.Length != frameRange)
		{
			InitializeBuffer();
		}
		UpdateBuffer();
		CalculateFPS();

		// The frame time is clamped to at least 0.001 seconds, so the value tops out at 1000. For
		// example, 0.016 seconds gives 62.
		FPS = (int)(1f / Mathf.Max(Time.unscaledDeltaTime, 0.001f));
		Display(averageFPSText, AverageFPS);
		if (highFPSText)
			Display(highFPSText, HighestFPS);
		if (lowFPSText)
			Display(lowFPSText, LowestFPS);
	}

	private void CalculateFPS()
	{
		int sum = 0;
		int highest = 0;
		int lowest = int.MaxValue;
		for (int i = fpsBuffer.Length - 1; i >= 0; i--)
		{
			int fps = fpsBuffer[i];
			sum += fps;

			if (fps > highest)
				highest = fps;

			if (fps < lowest)
				lowest = fps;
		}

		// The sum is divided by the full range even while the buffer is still filling, so empty
		// slots count as 0. For example, with a range of 60, thirty frames at 60 give an average
		// of 30 and a low of 0.
		AverageFPS = sum / frameRange;
		HighestFPS = highest;
		LowestFPS = lowest;
	}

	private void UpdateBuffer()
	{
		fpsBuffer[fpsBufferIndex++] = (int)(1f / Mathf.Max(Time.unscaledDeltaTime, 0.001f));
		// The index wraps to 0, so the oldest sample is overwritten next.
		if (fpsBufferIndex >= frameRange)
		{
			fpsBufferIndex = 0;
		}
	}

	[CUDLR.Command("fps", "toggle fps displays", true)]
	public static void ToggleFPSHUDs()
    {
		showFPS = !showFPS;

		// update all of our potential fps guis
		var allPotentialFPSDisplays = FindObjectsOfType<HUDFps>();
		// Every HUDFps in the scene is refreshed, since they share the static flag.
		for (int i = allPotentialFPSDisplays.Length - 1; i >= 0; i--)
			allPotentialFPSDisplays[i].UpdateActiveState();

		CUDLR.Console.Log("<color=green>FPS UI now " + (showFPS ? "ON" : "OFF") + "</color>");
    }

	private void OnEnable()
	{
		SubscribeEvents(true);
	}

	private void OnDisable()
	{
		SubscribeEvents(false);
	}
}
