// Part of the Unity engine stand-in: scene objects and their components (replaces UnityEngine.GameObject).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> _components = new List<Component>();
		internal string _tag = "Untagged";
		internal bool _activeSelf = true;
		internal bool _inScene = true;
		Transform _transform;

		public int layer;

		public GameObject() : this("New Game Object") { }

		public GameObject(string name)
		{
			_name = name;
			Host.Objects.Add(this);
			_transform = new Transform();
			Attach(_transform);
		}

		/// <summary>
		/// Any string is taken as a tag here, where Unity throws for a tag that is not defined.
		/// </summary>
		public string tag { get { return _tag; } set { _tag = value; } }
		public Transform transform { get { return _transform; } }
		public GameObject gameObject { get { return this; } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public bool activeSelf { get { return _activeSelf; } }

		public bool activeInHierarchy
		{
			get { return _activeSelf && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy); }
		}

		internal void Attach(Component c)
		{
			c._gameObject = this;
			_components.Add(c);
			if (_inScene) Host.Components.Add(c);
		}

		/// <summary>While the scene is built only Reset runs; later Awake and OnEnable run at once.</summary>
		public T AddComponent<T>() where T : Component
		{
			var c = (T)Activator.CreateInstance(typeof(T), true);
			Attach(c);
			if (c is MonoBehaviour mb && _inScene)
			{
				if (Host.Building) Host.Call(mb, "Reset");
				else if (activeInHierarchy) Host.Wake(mb);
			}
			return c;
		}

		public T GetComponent<T>() where T : Component { return (T)GetComponent(typeof(T)); }

		internal Component GetComponent(Type type)
		{
			foreach (Component c in _components)
				if (type.IsInstanceOfType(c) && !c._destroyed) return c;
			return null;
		}

		/// <summary>Self first, then the children depth first, active objects only.</summary>
		public T GetComponentInChildren<T>() where T : Component
		{
			if (!activeInHierarchy) return null;
			T c = GetComponent<T>();
			if (c != null) return c;
			foreach (Transform child in _transform._children)
			{
				c = child.gameObject.GetComponentInChildren<T>();
				if (c != null) return c;
			}
			return null;
		}

		/// <summary>Self first, then the children depth first; inactive objects only when asked.</summary>
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component
		{
			List<T> found = new List<T>();
			if (!includeInactive && !activeInHierarchy) return found.ToArray();
			foreach (Component c in _components)
				if (c is T t && !c._destroyed) found.Add(t);
			foreach (Transform child in _transform._children)
				found.AddRange(child.gameObject.GetComponentsInChildren<T>(includeInactive));
			return found.ToArray();
		}

		public void SetActive(bool value)
		{
			if (value == _activeSelf) return;
			bool live = _inScene && !Host.Building && (_transform._parent == null || _transform._parent.gameObject.activeInHierarchy);
			_activeSelf = value;
			if (live && value) Host.Activate(this);
			else if (live) Host.Deactivate(this);
		}

		/// <summary>
		/// A tag that is not defined gives null here, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject g in Host.Objects)
				if (g._tag == tag && !g._destroyed && g.activeInHierarchy) return g;
			return null;
		}

		/// <summary>Calls the method of that name on every script of this object, when it is active.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			// No error is logged when no script has the method, whereas Unity logs one by default
			// when nothing receives the message.
			foreach (Component c in _components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed) Host.Call(mb, methodName, value);
		}
	}
}
