// Stand-in for UnityEngine.Animator and RuntimeAnimatorController: no animation runs; the animator keeps the trigger,
// bool and float parameters the game sets (GetBool reads a trigger as in Unity) and its controller.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		Dictionary<string, float> m_Floats = new Dictionary<string, float>();

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public void SetTrigger(string name) => m_Bools[name] = true;
		public void ResetTrigger(string name) => m_Bools[name] = false;
		public void SetBool(string name, bool value) => m_Bools[name] = value;
		public bool GetBool(string name) => m_Bools.TryGetValue(name, out bool value) && value;
		public void SetFloat(string name, float value) => m_Floats[name] = value;
		public float GetFloat(string name) => m_Floats.TryGetValue(name, out float value) ? value : 0f;
	}
}
