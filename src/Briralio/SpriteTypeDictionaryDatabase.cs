using UnityEngine;

namespace Briralio
{
	/// <summary>
	/// Icons and cursor images by SpriteType (Resources "Sprites").
	/// </summary>
	[CreateAssetMenu(fileName = "SpriteType Dictionary Database", menuName = "SpriteType Dictionary Database", order = 1)]
	public class SpriteTypeDictionaryDatabase : DictionaryDatabase<SpriteType, Sprite>
	{
	}
}
