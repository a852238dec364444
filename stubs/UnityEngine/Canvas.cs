// Stand-in for UnityEngine.Canvas: the root of a UI; it draws nothing.
namespace UnityEngine
{
	public sealed class Canvas : Behaviour
	{
	}
}
