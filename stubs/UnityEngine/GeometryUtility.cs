// Stand-in for UnityEngine.GeometryUtility: the view box of an (orthographic) camera as six inward-facing planes
// (left, right, bottom, top, near, far) and the test of a box against them.
namespace UnityEngine
{
	public sealed class GeometryUtility
	{
		public static Plane[] CalculateFrustumPlanes(Camera camera)
		{
			Vector3 p = camera.transform.position;
			float w = camera.HalfWidth, h = camera.orthographicSize;
			return new[]
			{
				new Plane(Vector3.right, -(p.x - w)),
				new Plane(Vector3.left, p.x + w),
				new Plane(Vector3.up, -(p.y - h)),
				new Plane(Vector3.down, p.y + h),
				new Plane(Vector3.forward, -(p.z + camera.nearClipPlane)),
				new Plane(new Vector3(0f, 0f, -1f), p.z + Camera.FAR_CLIP_PLANE)
			};
		}

		/// <summary>False when the box lies wholly behind one of the planes.</summary>
		public static bool TestPlanesAABB(Plane[] planes, Bounds bounds)
		{
			Vector3 c = bounds.center, e = bounds.extents;
			foreach (Plane plane in planes)
			{
				Vector3 n = plane.normal;
				float reach = Mathf.Abs(n.x) * e.x + Mathf.Abs(n.y) * e.y + Mathf.Abs(n.z) * e.z;
				if (plane.GetDistanceToPoint(c) + reach < 0f) return false;
			}
			return true;
		}
	}
}
