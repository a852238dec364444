/*
 * Pool of UI Text clones that, when shouldAlternateBG is set, disables the child Image on each
 * clone at an even index, giving alternating backgrounds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class TextPool : ComponentPool<Text>
{
	[SerializeField]
	[Space]
	private bool shouldAlternateBG = true;

	public override void AwakeSetup()
	{
		ComponentPool<Text>.m_Logger.Log(string.Format(ComponentPool<Text>.LOG_TAG_FORMAT, typeof(Text).Name), ComponentPool<Text>.LOG_MESSAGE, this);
		for (int i = 0; i < this.poolSize; i++)
		{
			Text text = UnityEngine.Object.Instantiate<Text>(this.pooledComponentPrefab);
			text.transform.SetParent(base.transform, false);
			this.pooledComponents.Add(text);
			if (this.shouldAlternateBG)
			{
				this.UpdateBackgroundImage(text);
			}
			// Deactivated only now: GetComponentInChildren finds nothing on an inactive object.
			text.gameObject.SetActive(false);
		}
	}

	private void UpdateBackgroundImage(Text t)
	{
		// Searches for t's index; because clones are added in order, those at 0, 2 and 4 lose
		// their Image while 1, 3 and 5 keep it.
		for (int i = 0; i < this.pooledComponents.Count; i++)
		{
			if (this.pooledComponents[i] == t && i % 2 == 0)
			{
				t.GetComponentInChildren<Image>().enabled = false;
			}
		}
	}
}
