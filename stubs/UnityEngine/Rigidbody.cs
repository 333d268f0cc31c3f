// Engine stand-in: replaces Unity's Rigidbody with a plain body that Physics.Simulate moves.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public bool useGravity = true;
		/// <summary>A kinematic body is not moved by the simulation and takes no forces.</summary>
		public bool isKinematic;

		/// <summary>Velocity change per second that the next simulation step applies.</summary>
		internal Vector3 pendingAcceleration;

		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
		{
			if (isKinematic) return;
			switch (mode)
			{
				case ForceMode.Force: pendingAcceleration += force / mass; break;
				case ForceMode.Impulse: velocity += force / mass; break;
			}
		}
	}
}
