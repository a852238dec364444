// Stand-in for UnityEngine.Rigidbody2D and ForceMode2D: a body whose velocity moves its transform each fixed step
// (Physics2D.Simulate). A position set through the body reaches the transform at the next fixed step, as in Unity.
// No gravity, mass (1) or collision response.
namespace UnityEngine
{
	public enum ForceMode2D
	{
		Impulse = 1
	}

	public sealed class Rigidbody2D : Component
	{
		Vector2 m_PendingPosition;
		bool m_HasPendingPosition;

		static Rigidbody2D()
		{
			Physics2D.Attach();
		}

		public Vector2 velocity { get; set; }

		public Vector2 position
		{
			get => m_HasPendingPosition ? m_PendingPosition : (Vector2)transform.position;
			set
			{
				m_PendingPosition = value;
				m_HasPendingPosition = true;
			}
		}

		public void AddForce(Vector2 force, ForceMode2D mode)
		{
			velocity += force;
		}

		/// <summary>One fixed step: the pending position, then the velocity, into the transform.</summary>
		internal void Step(float deltaTime)
		{
			Vector3 p = transform.position;
			if (m_HasPendingPosition)
			{
				p = new Vector3(m_PendingPosition.x, m_PendingPosition.y, p.z);
				m_HasPendingPosition = false;
			}
			transform.position = p + (Vector3)(velocity * deltaTime);
		}
	}
}
