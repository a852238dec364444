using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Music tracks by MusicType (Resources "Music").
	/// </summary>
	[CreateAssetMenu(fileName = "MusicType Dictionary Database", menuName = "MusicType Dictionary Database", order = 1)]
	public class MusicTypeDictionaryDatabase : DictionaryDatabase<MusicType, AudioClipSet>
	{
	}
}
