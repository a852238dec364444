/*
 * Drives Unity's global Time.timeScale from a base rate, a set of pause sources and per-object
 * multipliers. Any registered pause source forces the scale to 0. Otherwise the scale is the base
 * rate times the product of all multipliers, clamped to 0..100. Pause, Resume and
 * SetNormalTimeScale apply immediately, while multiplier changes wait for the next
 * UpdatePauseStatus or UpdateGameTimescale.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;


namespace Briralio
{
	public class TimescaleProvider : Service, IService
	{
		protected float normalTimeScale;
		protected float lastTimeScale;
		protected Dictionary<object, float> timescaleMultiplierLookup;
		protected HashSet<object> pauseSources;

		protected const float DEFAULT_TIMESCALE = 1f;

		private const float SLO_MO_EXPONENT = 2f;

		public TimescaleProvider () : this(DEFAULT_TIMESCALE) {
		}

		public TimescaleProvider (float normalTimescale)
		{
			pauseSources = new HashSet<object>();
			timescaleMultiplierLookup = new Dictionary<object, float>();
			normalTimeScale = normalTimescale;
			lastTimeScale = normalTimescale;
			SetTimeScale(normalTimescale);
		}

		public override void Cleanup ()
		{
			
		}

		public virtual void m_Update ()
		{
		}

		public void SetNormalTimeScale (float f)
		{ 
			normalTimeScale = f; 
			UpdatePauseStatus();
		}

		public void Pause (object source)
		{
			pauseSources.Add(source);
			UpdatePauseStatus();
		}

		public void Resume (object source)
		{
			// Outside play mode the source stays registered.
			if(!Application.isPlaying)
				return;
			
			pauseSources.Remove(source);
			UpdatePauseStatus();
		}

		public bool ContainsPauseSource (object source)
		{
			return pauseSources.Contains(source);
		}

		public void AddTimescaleMod (object o, float f)
		{
			float current;
			// Adding for an existing key replaces its multiplier rather than stacking it.
			if(timescaleMultiplierLookup.TryGetValue(o, out current))
				timescaleMultiplierLookup[o] = f;
			else
				timescaleMultiplierLookup.Add(o, f);
		}

		public bool RemoveTimescaleMod (object o)
		{
			return timescaleMultiplierLookup.Remove(o);
		}

		protected void UpdateGameTimescale ()
		{
			// Eases toward the target by 75·dt² per frame. At dt 0.016 that is about 0.019,
			// roughly 2% of the gap, and larger frames ease faster. Pause sources are not
			// consulted here.
			lastTimeScale = Mathf.Lerp(lastTimeScale, (normalTimeScale * GetTimeScaleMultiplier()), 75f * Mathf.Pow(Time.unscaledDeltaTime, SLO_MO_EXPONENT));
			SetTimeScale(lastTimeScale);
		}

		protected virtual void UpdatePauseStatus ()
		{
			if(!ShouldBePaused)
				SetTimeScale((normalTimeScale * GetTimeScaleMultiplier()));
			else
				SetTimeScale(0f);
		}

		protected void SetTimeScale (float f) 
		{
			UnityEngine.Time.timeScale = Mathf.Clamp(f, 0f, 100f);
			lastTimeScale = UnityEngine.Time.timeScale;
		}

		protected float GetTimeScaleMultiplier ()
		{
			float returnValue = 1f;
			var enumerator = timescaleMultiplierLookup.GetEnumerator();
			while(enumerator.MoveNext()) {
				returnValue *= enumerator.Current.Value;
				// A zero factor ends the product early, since the result can only be 0.
				if(returnValue == 0f) {
					return 0f;
				}
			}
			return returnValue;
		}

		public bool IsPaused
		{
			// Also reports paused when the base rate or a multiplier is 0 with no pause source;
			// for example, mods 0.5 and 0 give 0.
			get { return ShouldBePaused || DesiredTimescale == 0f; }
		}

		private float DesiredTimescale { get { return normalTimeScale * GetTimeScaleMultiplier(); } }
		protected bool ShouldBePaused { get { return pauseSources.Count > 0; } }
	}
}
