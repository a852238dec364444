// Stand-in for UnityEngine.Collider2D and BoxCollider2D: the shapes Physics2D queries and tests for trigger enter.
// Shapes are axis-aligned in the x/y plane (rotation is not taken into account); the box scales with the transform.
namespace UnityEngine
{
	public class Collider2D : Behaviour
	{
		static Collider2D()
		{
			Physics2D.Attach();
		}

		public bool isTrigger { get; set; }

		public Vector2 offset { get; set; }

		/// <summary>The world-space box around the shape.</summary>
		public virtual Bounds bounds => new Bounds(WorldCenter, Vector3.zero);

		internal Vector3 WorldCenter
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return transform.position + new Vector3(offset.x * scale.x, offset.y * scale.y, 0f);
			}
		}
	}

	public sealed class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 scale = transform.lossyScale;
				return new Bounds(WorldCenter, new Vector3(Mathf.Abs(size.x * scale.x), Mathf.Abs(size.y * scale.y), 0f));
			}
		}
	}
}
