// Part of the Unity engine stand-in: the base of every engine object (replaces UnityEngine.Object).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string _name = "";
		internal bool _destroyed;

		public string name
		{
			get { return this is Component c ? c.gameObject._name : _name; }
			set { if (this is Component c) c.gameObject._name = value; else _name = value; }
		}

		static bool IsNull(Object o) { return (object)o == null || o._destroyed; }

		/// <summary>A destroyed object compares equal to null, as in the engine.</summary>
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }

		public static implicit operator bool(Object o) { return !IsNull(o); }

		/// <summary>Destroyed at the end of the frame; a GameObject takes its children and components along.</summary>
		public static void Destroy(Object obj)
		{
			if (!IsNull(obj) && !Host.PendingDestroy.Contains(obj))
				Host.PendingDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type)
		{
			Object[] found = FindObjectsOfType(type);
			return found.Length > 0 ? found[0] : null;
		}

		/// <summary>Scene objects on active GameObjects, never registered prefabs.</summary>
		public static Object[] FindObjectsOfType(Type type)
		{
			var found = new List<Object>();
			foreach (Component c in Host.Components)
				if (type.IsInstanceOfType(c) && !c._destroyed && c.gameObject.activeInHierarchy) found.Add(c);
			return found.ToArray();
		}

		/// <summary>
		/// Clones the GameObject hierarchy of the original into the scene, at the original's world
		/// place; references to objects inside the hierarchy are pointed at their clones. Returns
		/// the clone of the original.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			GameObject src = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			var pairs = new List<Component>();
			GameObject root = CloneObject(src, null, map, pairs);
			root._name = src._name + "(Clone)";
			root.transform._localPosition = src.transform.position;
			root.transform._localRotation = src.transform.rotation;
			for (int i = 0; i < pairs.Count; i += 2)
				CopyFields(pairs[i], pairs[i + 1], map);
			if (!Host.Building && root.activeSelf)
				Host.Activate(root);
			return map[original];
		}

		static GameObject CloneObject(GameObject src, Transform parent, Dictionary<Object, Object> map, List<Component> pairs)
		{
			var g = new GameObject(src._name) { _tag = src._tag, layer = src.layer, _activeSelf = src._activeSelf };
			Transform t = g.transform, st = src.transform;
			map[src] = g;
			map[st] = t;
			t._localPosition = st._localPosition;
			t._localRotation = st._localRotation;
			t._localScale = st._localScale;
			if (parent != null)
			{
				t._parent = parent;
				parent._children.Add(t);
			}
			foreach (Component sc in src._components)
			{
				if (sc is Transform) continue;
				var c = (Component)Activator.CreateInstance(sc.GetType(), true);
				g.Attach(c);
				map[sc] = c;
				pairs.Add(sc);
				pairs.Add(c);
			}
			foreach (Transform child in st._children)
				CloneObject(child.gameObject, t, map, pairs);
			return g;
		}

		/// <summary>
		/// Copies what the engine would serialize: every field of an engine component, the public
		/// fields of a script. Arrays and lists are copied; references go through the clone map.
		/// </summary>
		static void CopyFields(Component src, Component dst, Dictionary<Object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst)._enabled = b._enabled;
			for (Type t = src.GetType(); t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (!engine && !f.IsPublic) continue;
					f.SetValue(dst, Remap(f.GetValue(src), map));
				}
			}
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o)
				return map.TryGetValue(o, out Object c) ? c : o;
			if (value is Array a && a.Rank == 1)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < copy.Length; i++) copy.SetValue(Remap(copy.GetValue(i), map), i);
				return copy;
			}
			if (value is IList list && value.GetType().IsGenericType)
			{
				var copy = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in list) copy.Add(Remap(item, map));
				return copy;
			}
			return value;
		}
	}
}
