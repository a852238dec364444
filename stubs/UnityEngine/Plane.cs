// Stand-in for UnityEngine.Plane: a plane given by its normal and distance from the origin.
namespace UnityEngine
{
	public struct Plane
	{
		public Vector3 normal { get; set; }
		public float distance { get; set; }

		public Plane(Vector3 inNormal, float d)
		{
			normal = inNormal.normalized;
			distance = d;
		}

		public float GetDistanceToPoint(Vector3 point) => Vector3.Dot(normal, point) + distance;
	}
}
