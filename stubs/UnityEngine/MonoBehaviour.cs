// Stand-in for UnityEngine.MonoBehaviour: the base of the game's scripts. Its messages (Awake, Start, Update, ...)
// are found by name through reflection by EngineLoop; this class holds coroutines and Invoke.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return EngineLoop.StartCoroutine(this, routine);
		}

		public void StopCoroutine(Coroutine routine)
		{
			EngineLoop.StopCoroutine(routine);
		}

		public void StopAllCoroutines()
		{
			EngineLoop.StopAllCoroutines(this);
		}

		/// <summary>Calls the method of that name (any accessibility, no parameters) after time seconds (scaled).</summary>
		public void Invoke(string methodName, float time)
		{
			EngineLoop.Invoke(this, methodName, time);
		}

		public void CancelInvoke()
		{
			EngineLoop.CancelInvoke(this);
		}
	}
}
