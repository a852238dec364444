// Stand-in for UnityEngine.ParticleSystem (with EmitParams, MainModule, MinMaxCurve), ParticleSystemRenderer and
// ParticleSystemStopBehavior: nothing is drawn or simulated. A system keeps its main settings and the particles
// emitted (particleCount, until cleared); Play makes it playing until Stop, or, when it does not loop, until its
// duration (5 seconds of scaled time) is over.
namespace UnityEngine
{
	public enum ParticleSystemStopBehavior
	{
		StopEmittingAndClear = 0,
		StopEmitting = 1
	}

	public sealed class ParticleSystemRenderer : Renderer
	{
	}

	public sealed class ParticleSystem : Component
	{
		const float DURATION = 5f;

		bool m_Loop = true;
		bool m_PlayOnAwake = true;
		MinMaxCurve m_StartSpeed = new MinMaxCurve(5f);
		bool m_Playing;
		float m_PlayTime;

		public struct EmitParams
		{
			public Vector3 position { get; set; }
		}

		public struct MinMaxCurve
		{
			readonly float m_Constant;

			public MinMaxCurve(float constant) { m_Constant = constant; }

			public float Evaluate(float time) => m_Constant;
		}

		/// <summary>The main settings, read and written through to the system.</summary>
		public struct MainModule
		{
			readonly ParticleSystem m_System;

			internal MainModule(ParticleSystem system) { m_System = system; }

			public bool loop { get => m_System.m_Loop; set => m_System.m_Loop = value; }
			public bool playOnAwake { get => m_System.m_PlayOnAwake; set => m_System.m_PlayOnAwake = value; }
			public MinMaxCurve startSpeed { get => m_System.m_StartSpeed; set => m_System.m_StartSpeed = value; }
		}

		public MainModule main => new MainModule(this);

		public int particleCount { get; private set; }

		public bool isPlaying => m_Playing && (m_Loop || Time.time - m_PlayTime < DURATION);

		public void Play() => Play(true);

		public void Play(bool withChildren)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.m_Playing = true;
				ps.m_PlayTime = Time.time;
			}
		}

		public void Stop() => Stop(true, ParticleSystemStopBehavior.StopEmitting);

		public void Stop(bool withChildren, ParticleSystemStopBehavior stopBehavior)
		{
			foreach (ParticleSystem ps in Systems(withChildren))
			{
				ps.m_Playing = false;
				if (stopBehavior == ParticleSystemStopBehavior.StopEmittingAndClear) ps.particleCount = 0;
			}
		}

		public void Emit(int count) => particleCount += count;

		public void Emit(EmitParams emitParams, int count) => particleCount += count;

		ParticleSystem[] Systems(bool withChildren) => withChildren ? GetComponentsInChildren<ParticleSystem>() : new[] { this };
	}
}
