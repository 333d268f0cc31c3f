// Engine stand-in: replaces Unity's physics engine with plain motion, a ground plane at y = 0 with
// friction, and enter events for overlapping bounds. No solver: bodies pass through each other.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		static readonly Vector3 Gravity = new Vector3(0f, -9.81f, 0f);
		/// <summary>The dynamic friction of the engine's default material.</summary>
		const float Friction = 0.6f;

		/// <summary>The collider pairs that overlapped at the end of the last step.</summary>
		static HashSet<(Collider, Collider)> _touching = new HashSet<(Collider, Collider)>();

		/// <summary>One fixed step: moves the bodies, then sends the enter events.</summary>
		internal static void Simulate(float dt)
		{
			foreach (Object o in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Rigidbody body = (Rigidbody)o;
				if (body.isKinematic || !body.gameObject.activeInHierarchy) continue;
				Vector3 v = body.velocity;
				if (body.useGravity) v += Gravity * dt;
				v += body.pendingAcceleration * dt;
				body.pendingAcceleration = Vector3.zero;
				v *= Mathf.Max(0f, 1f - body.drag * dt);
				Transform t = body.transform;
				Vector3 pos = t.position + v * dt;
				// The ground: a falling body's collider (or its pivot when it has none) stays above y = 0.
				Collider c = body.GetComponent<Collider>();
				float bottom = (c != null ? c.bounds.min.y - t.position.y : 0f) + pos.y;
				if (body.useGravity && bottom < 0f)
				{
					pos.y -= bottom;
					if (v.y < 0f) v.y = 0f;
					// A body that slides on the ground loses up to friction times g of its ground speed
					// each second; a sphere rolls on.
					if (!(c is SphereCollider)) v -= Vector3.ClampMagnitude(new Vector3(v.x, 0f, v.z), Friction * -Gravity.y * dt);
				}
				body.velocity = v;
				t.position = pos;
			}
			Contacts();
		}

		static void Contacts()
		{
			List<Collider> colliders = new List<Collider>();
			List<Rigidbody> bodies = new List<Rigidbody>();
			List<Bounds> bounds = new List<Bounds>();
			foreach (Object o in Object.FindObjectsOfType(typeof(Collider)))
			{
				Collider c = (Collider)o;
				if (!c.enabled || !c.gameObject.activeInHierarchy) continue;
				colliders.Add(c);
				bodies.Add(c.Body);
				bounds.Add(c.bounds);
			}
			HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();
			List<int> entered = new List<int>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					// At least one moves, and not both parts of one body or of one hierarchy.
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] == bodies[j] || Related(colliders[i].transform, colliders[j].transform)) continue;
					if (!bounds[i].Intersects(bounds[j])) continue;
					touching.Add((colliders[i], colliders[j]));
					if (!_touching.Contains((colliders[i], colliders[j])) && !_touching.Contains((colliders[j], colliders[i])))
					{
						entered.Add(i);
						entered.Add(j);
					}
				}
			}
			_touching = touching;
			for (int k = 0; k < entered.Count; k += 2)
			{
				int i = entered[k], j = entered[k + 1];
				bool trigger = colliders[i].isTrigger || colliders[j].isTrigger;
				Send(colliders[i], bodies[i], colliders[j], bodies[j], trigger);
				Send(colliders[j], bodies[j], colliders[i], bodies[i], trigger);
			}
		}

		/// <summary>True when one transform is the other or one of its parents.</summary>
		static bool Related(Transform a, Transform b)
		{
			for (Transform t = a; t != null; t = t.parent) if (t == b) return true;
			for (Transform t = b; t != null; t = t.parent) if (t == a) return true;
			return false;
		}

		/// <summary>Tells c's object, and its body's object if that is another one, about other.</summary>
		static void Send(Collider c, Rigidbody body, Collider other, Rigidbody otherBody, bool trigger)
		{
			if (c == null || !c.gameObject.activeInHierarchy) return;
			string message = trigger ? "OnTriggerEnter" : "OnCollisionEnter";
			object arg = trigger ? (object)other : new Collision(other, otherBody);
			GameObject go = c.gameObject;
			go.SendMessage(message, arg);
			if (body != null && body.gameObject != go) body.gameObject.SendMessage(message, arg);
		}
	}
}
