// Stands in for the iTween tween library, written from the game's calls: iTween.PunchScale(target, amount,
// time) adds a tween to the target that swells its scale by amount and brings it back over time seconds
// (scaled time), and iTween.Stop(target) ends the target's tweens where they are (the game then sets the
// scale itself).
using UnityEngine;

public class iTween : MonoBehaviour
{
	private Vector3 m_StartScale;
	private Vector3 m_Amount;
	private float m_Duration;
	private float m_Elapsed;

	public static void PunchScale(GameObject target, Vector3 amount, float time)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.m_StartScale = target.transform.localScale;
		tween.m_Amount = amount;
		tween.m_Duration = time;
	}

	public static void Stop(GameObject target)
	{
		foreach (iTween tween in target.GetComponents<iTween>())
		{
			tween.enabled = false;
			Destroy(tween);
		}
	}

	private void Update()
	{
		m_Elapsed += Time.deltaTime;
		if (m_Elapsed >= m_Duration)
		{
			transform.localScale = m_StartScale;
			Destroy(this);
			return;
		}

		// Out to the full amount at mid-time and back to the starting scale.
		transform.localScale = m_StartScale + m_Amount * Mathf.Sin(m_Elapsed / m_Duration * Mathf.PI);
	}
}
