// Stand-in for UnityEngine.Time: frame time advanced by EngineLoop.RunFrame (deltaTime scaled by timeScale, the
// unscaled values kept beside it); inside FixedUpdate deltaTime is fixedDeltaTime, as in Unity.
namespace UnityEngine
{
	public class Time
	{
		static float s_DeltaTime, s_UnscaledDeltaTime;
		static float s_FixedDeltaTime = 0.02f;
		static float s_TimeScale = 1f;
		internal static bool s_InFixedStep;

		public static float time { get; private set; }
		public static float unscaledTime { get; private set; }
		public static int frameCount { get; private set; }

		public static float deltaTime => s_InFixedStep ? s_FixedDeltaTime : s_DeltaTime;
		public static float unscaledDeltaTime => s_UnscaledDeltaTime;

		public static float fixedDeltaTime
		{
			get => s_FixedDeltaTime;
			set => s_FixedDeltaTime = value;
		}

		public static float timeScale
		{
			get => s_TimeScale;
			set => s_TimeScale = value < 0f ? 0f : value;
		}

		internal static void Advance(float dt)
		{
			frameCount++;
			s_UnscaledDeltaTime = dt;
			unscaledTime += dt;
			s_DeltaTime = dt * s_TimeScale;
			time += s_DeltaTime;
		}

		internal static void ResetTime()
		{
			time = unscaledTime = 0f;
			frameCount = 0;
			s_DeltaTime = s_UnscaledDeltaTime = 0f;
			s_FixedDeltaTime = 0.02f;
			s_TimeScale = 1f;
			s_InFixedStep = false;
		}
	}
}
