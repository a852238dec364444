/*
 * Rate-limits a check to once per interval of Time.time seconds.
 */
using UnityEngine;

/// <summary>
/// Provides a Time.time -based timer check for non-continuous events.  Typical usage:
/// 		if (_reg.IsReady()) {}
/// </summary>
public class Regulator
{

	private float lastUpdateTime;
	private float updateIntervals;
	private const float UPDATE_PERIOD_VARIATOR = 0.1f;


	/// <summary>
	/// Zero makes IsReady always true; negatives become -1, which makes it always false.
	/// </summary>
	public Regulator(float Delay)
	{
		this.updateIntervals = Delay;
		if(Delay > 0f)
		{
			this.updateIntervals = Delay;
			
		}
		else if( Delay == 0f)
		{ 
			this.updateIntervals = 0f;
			
		}else if(Delay < 0f){
			this.updateIntervals = -1f;
		}
	}


	public bool IsReady()
	{
		if (this.updateIntervals.Equals(0f))
		{
			return true;
		}else if(this.updateIntervals < 0f){
			return false;
		}



		float currentTime = Time.time;
		float elapsedTime = Time.time - this.lastUpdateTime;

		if (elapsedTime >= this.updateIntervals)
		{	
			// Adds up to 0.1 s of jitter either way: at 5.0 with a 1 s interval, the next true
			// comes between 5.9 and 6.1.
			this.lastUpdateTime = currentTime + Random.Range(-UPDATE_PERIOD_VARIATOR, (UPDATE_PERIOD_VARIATOR));
			return true;
		}

		return false;
	}
}
