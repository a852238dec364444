using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Sound effects by SoundType (Resources "Sounds").
	/// </summary>
	[CreateAssetMenu(fileName = "SoundType Dictionary Database", menuName = "SoundType Dictionary Database", order = 1)]
	public class SoundTypeDictionaryDatabase : DictionaryDatabase<SoundType, AudioClipSet>
	{
	}
}
