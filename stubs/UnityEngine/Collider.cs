// Engine stand-in: replaces Unity's colliders and collision data. Bounds are axis-aligned, made
// from the transform's position, rotation (for the centre only) and lossyScale.
namespace UnityEngine
{
	public enum ForceMode
	{
		Force,
		Impulse
	}

	public abstract class Collider : Component
	{
		public bool isTrigger;
		public bool enabled = true;

		public abstract Bounds bounds { get; }

		/// <summary>The centre given in the object's space, in world space.</summary>
		protected Vector3 WorldCenter(Vector3 center)
		{
			return transform.position + transform.rotation * Vector3.Scale(center, transform.lossyScale);
		}

		/// <summary>The Rigidbody on this object or the nearest one on its parents, or null.</summary>
		internal Rigidbody Body
		{
			get
			{
				for (Transform t = transform; t != null; t = t.parent)
				{
					Rigidbody body = t.GetComponent<Rigidbody>();
					if (body != null) return body;
				}
				return null;
			}
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		public override Bounds bounds
		{
			get
			{
				Vector3 s = Vector3.Scale(size, transform.lossyScale);
				return new Bounds(WorldCenter(center), new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z)));
			}
		}
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		/// <summary>The radius is scaled by the largest axis of the scale.</summary>
		public override Bounds bounds
		{
			get
			{
				Vector3 s = transform.lossyScale;
				float r = radius * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
				return new Bounds(WorldCenter(center), Vector3.one * (2f * r));
			}
		}
	}

	/// <summary>What OnCollisionEnter receives: the other collider and its object.</summary>
	public class Collision
	{
		public Collider collider;
		Rigidbody _body;

		public Collision(Collider other, Rigidbody body) { collider = other; _body = body; }

		/// <summary>The other rigidbody's object, or the other collider's when it has none.</summary>
		public GameObject gameObject { get { return _body != null ? _body.gameObject : collider.gameObject; } }
	}
}
