// Part of the Unity engine stand-in: the parent-child position, rotation and scale (replaces UnityEngine.Transform).
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Transform : Component, IEnumerable
	{
		internal Transform _parent;
		internal readonly List<Transform> _children = new List<Transform>();
		internal Vector3 _localPosition;
		internal Quaternion _localRotation = Quaternion.Euler(0f, 0f, 0f);
		internal Vector3 _localScale = Vector3.one;

		internal Transform() { }

		public Vector3 localPosition { get { return _localPosition; } set { _localPosition = value; } }
		public Quaternion localRotation { get { return _localRotation; } set { _localRotation = value; } }
		public Vector3 localScale { get { return _localScale; } set { _localScale = value; } }

		public Vector3 position
		{
			get { return _parent == null ? _localPosition : _parent.ToWorld(_localPosition); }
			set { _localPosition = _parent == null ? value : _parent.ToLocal(value); }
		}

		public Quaternion rotation
		{
			get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
			set { _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value; }
		}

		public Vector3 lossyScale
		{
			// Multiplies scales component by component and ignores rotation. Unity's lossyScale
			// comes from the world matrix, so under a rotated parent with unequal scale the two
			// give different results.
			get { return _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale); }
		}

		/// <summary>The direct children.</summary>
		public IEnumerator GetEnumerator() { return _children.ToArray().GetEnumerator(); }

		public Vector3 forward { get { return rotation * new Vector3(0f, 0f, 1f); } }

		/// <summary>Setting it keeps the world position, rotation and scale; activity follows the new parent.</summary>
		public Transform parent
		{
			get { return _parent; }
			set
			{
				if (ReferenceEquals(value, _parent)) return;
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				GameObject g = gameObject;
				bool live = g._inScene && !Host.Building;
				bool was = g.activeInHierarchy;
				if (_parent != null) _parent._children.Remove(this);
				_parent = value;
				if (value != null) value._children.Add(this);
				position = p;
				rotation = r;
				Vector3 ps = value == null ? Vector3.one : value.lossyScale;
				// Uses the same component-wise division, so re-parenting under a rotated,
				// unequally scaled parent gives a local scale different from Unity's.
				_localScale = new Vector3(s.x / ps.x, s.y / ps.y, s.z / ps.z);
				if (live && was != g.activeInHierarchy)
				{
					if (was) Host.Deactivate(g);
					else Host.Activate(g);
				}
			}
		}

		internal Vector3 ToWorld(Vector3 p)
		{
			Vector3 q = _localPosition + _localRotation * Vector3.Scale(_localScale, p);
			return _parent == null ? q : _parent.ToWorld(q);
		}

		internal Vector3 ToLocal(Vector3 p)
		{
			Vector3 q = Quaternion.Inverse(_localRotation) * ((_parent == null ? p : _parent.ToLocal(p)) - _localPosition);
			return new Vector3(q.x / _localScale.x, q.y / _localScale.y, q.z / _localScale.z);
		}

		/// <summary>Finds a descendant by a path of child names, e.g. "Player1/MoveTurn".</summary>
		public Transform FindChild(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
			{
				t = t._children.Find(c => c.gameObject._name == part);
				if (t == null) return null;
			}
			return t;
		}

		public void Rotate(Vector3 eulerAngles) { Rotate(eulerAngles.x, eulerAngles.y, eulerAngles.z); }

		/// <summary>Turns in its own space.</summary>
		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			_localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		/// <summary>Moves in its own space.</summary>
		public void Translate(float x, float y, float z) { position = position + rotation * new Vector3(x, y, z); }
	}
}
