// Stand-in for UnityEngine.Vector4: the game fills one for a material vector and sets only its x.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x;
	}
}
