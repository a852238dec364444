// Stand-in for UnityEngine.QualitySettings: the vSyncCount value the game sets and reads back.
namespace UnityEngine
{
	public sealed class QualitySettings : Object
	{
		public static int vSyncCount { get; set; } = 1;
	}
}
