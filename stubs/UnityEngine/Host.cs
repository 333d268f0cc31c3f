// Part of the Unity engine stand-in: the frame loop and the script lifecycle that the engine's player runs (no Unity counterpart).
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// Runs a scene built in code: BeginScene/EndScene stand for the editor and the scene load,
	/// Step for one frame of FrameTime seconds.
	/// </summary>
	public static class Host
	{
		public const float FrameTime = 0.02f;
		const double Eps = 1e-4;

		/// <summary>The level that Application.LoadLevel asked for, null before.</summary>
		public static string LoadedLevel;

		internal static readonly List<GameObject> Objects = new List<GameObject>();
		internal static readonly List<Component> Components = new List<Component>();
		internal static readonly List<Object> PendingDestroy = new List<Object>();
		internal static readonly List<Invocation> Invokes = new List<Invocation>();
		internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
		internal static readonly Dictionary<string, GameObject> Prefabs = new Dictionary<string, GameObject>();
		internal static bool Building;
		internal static int Frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly HashSet<string> reported = new HashSet<string>();

		internal sealed class Invocation
		{
			public MonoBehaviour Owner;
			public string Name;
			public double Time;
			public float Rate;
		}

		/// <summary>From here to EndScene, AddComponent runs only Reset, as the editor does.</summary>
		public static void BeginScene() { Building = true; }

		/// <summary>Awake and OnEnable for every script on an active object, in creation order.</summary>
		public static void EndScene()
		{
			Building = false;
			foreach (Component c in Components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed && mb.gameObject.activeInHierarchy) Wake(mb);
		}

		/// <summary>Takes the object out of the scene and serves it from Resources.Load(resourcePath).</summary>
		public static void RegisterPrefab(string resourcePath, GameObject go)
		{
			if (go.transform._parent != null) go.transform._parent._children.Remove(go.transform);
			go.transform._parent = null;
			Exclude(go);
			Prefabs[resourcePath] = go;
		}

		static void Exclude(GameObject g)
		{
			g._inScene = false;
			Objects.Remove(g);
			foreach (Component c in g._components) Components.Remove(c);
			foreach (Transform t in g.transform._children) Exclude(t.gameObject);
		}

		/// <summary>
		/// One frame: pending Starts, the fixed steps with physics, Update, due Invokes and
		/// coroutines, then the objects destroyed during the frame.
		/// </summary>
		public static void Step()
		{
			Frame++;
			Input.NextFrame();
			Time._deltaTime = FrameTime * Time.timeScale;
			Time._time += Time._deltaTime;
			foreach (MonoBehaviour mb in Scripts()) Begin(mb);
			while (Time._fixedTime + Time.fixedDeltaTime <= Time._time + Eps)
			{
				Time._fixedTime += Time.fixedDeltaTime;
				Time._inFixed = true;
				foreach (MonoBehaviour mb in Scripts())
					if (Begin(mb)) Call(mb, "FixedUpdate");
				Physics.Simulate(Time.fixedDeltaTime);
				Time._inFixed = false;
			}
			foreach (MonoBehaviour mb in Scripts())
				if (Begin(mb)) Call(mb, "Update");
			foreach (Invocation inv in Invokes.ToArray())
			{
				if (!Invokes.Contains(inv) || inv.Time > Time._time + Eps) continue;
				if (inv.Rate > 0f) inv.Time += inv.Rate;
				else Invokes.Remove(inv);
				Call(inv.Owner, inv.Name);
			}
			foreach (Coroutine co in Coroutines.ToArray())
				if (Coroutines.Contains(co) && Frame >= co._frame && Time._time + Eps >= co._time) Advance(co);
			while (PendingDestroy.Count > 0)
			{
				Object[] list = PendingDestroy.ToArray();
				PendingDestroy.Clear();
				foreach (Object o in list) Kill(o);
			}
		}

		public static void Run(float seconds, Action afterFrame = null)
		{
			for (int i = (int)Math.Round(seconds / FrameTime); i > 0; i--)
			{
				Step();
				if (afterFrame != null) afterFrame();
			}
		}

		/// <summary>Destroys every object and resets time, input, prefabs and the loaded level.</summary>
		public static void Clear()
		{
			Building = false;
			foreach (GameObject g in Objects.ToArray())
				if (g.transform._parent == null) Kill(g);
			Objects.Clear();
			Components.Clear();
			PendingDestroy.Clear();
			Invokes.Clear();
			Coroutines.Clear();
			Prefabs.Clear();
			LoadedLevel = null;
			Frame = 0;
			Time._time = Time._fixedTime = 0;
			Time._deltaTime = 0f;
			Time.timeScale = 1f;
			Input.Reset();
		}

		static IEnumerable<MonoBehaviour> Scripts()
		{
			foreach (Component c in Components.ToArray())
				if (c is MonoBehaviour mb) yield return mb;
		}

		/// <summary>True when the script is enabled on an active object; runs its Start first.</summary>
		static bool Begin(MonoBehaviour mb)
		{
			if (!mb._onEnabled || mb._destroyed) return false;
			if (!mb._started)
			{
				mb._started = true;
				Call(mb, "Start");
			}
			return mb._onEnabled && !mb._destroyed;
		}

		internal static void Wake(MonoBehaviour mb)
		{
			if (!mb._awoken)
			{
				mb._awoken = true;
				Call(mb, "Awake");
			}
			if (mb._enabled && !mb._onEnabled && !mb._destroyed && mb.gameObject.activeInHierarchy)
			{
				mb._onEnabled = true;
				Call(mb, "OnEnable");
			}
		}

		/// <summary>OnDisable; leaving the active hierarchy also stops the script's coroutines.</summary>
		internal static void Disable(MonoBehaviour mb, bool deactivated)
		{
			if (deactivated) Coroutines.RemoveAll(c => ReferenceEquals(c._owner, mb));
			if (!mb._onEnabled) return;
			mb._onEnabled = false;
			Call(mb, "OnDisable");
		}

		/// <summary>The object has just become active in the hierarchy.</summary>
		internal static void Activate(GameObject g)
		{
			foreach (Component c in g._components.ToArray())
				if (c is MonoBehaviour mb && !mb._destroyed && g.activeInHierarchy) Wake(mb);
			foreach (Transform t in g.transform._children.ToArray())
				if (t.gameObject._activeSelf) Activate(t.gameObject);
		}

		/// <summary>The object has just left the active hierarchy.</summary>
		internal static void Deactivate(GameObject g)
		{
			foreach (Component c in g._components.ToArray())
				if (c is MonoBehaviour mb) Disable(mb, true);
			foreach (Transform t in g.transform._children.ToArray())
				if (t.gameObject._activeSelf) Deactivate(t.gameObject);
		}

		static void Kill(Object o)
		{
			if (o._destroyed) return;
			if (o is GameObject g)
			{
				foreach (Transform t in g.transform._children.ToArray()) Kill(t.gameObject);
				foreach (Component c in g._components.ToArray()) KillComponent(c);
				g._destroyed = true;
				Objects.Remove(g);
				Transform p = g.transform._parent;
				if (p != null) p._children.Remove(g.transform);
			}
			else if (o is Transform) { }
			else if (o is Component c)
			{
				KillComponent(c);
				c._gameObject._components.Remove(c);
			}
			else o._destroyed = true;
		}

		static void KillComponent(Component c)
		{
			if (c is MonoBehaviour mb)
			{
				Disable(mb, true);
				Invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));
				if (mb._awoken) Call(mb, "OnDestroy");
			}
			c._destroyed = true;
			Components.Remove(c);
		}

		internal static void AddInvoke(MonoBehaviour owner, string name, float time, float rate)
		{
			Invokes.Add(new Invocation { Owner = owner, Name = name, Time = Time.Now + time, Rate = rate });
		}

		internal static Coroutine StartCoroutine(MonoBehaviour owner, System.Collections.IEnumerator routine)
		{
			if (routine == null) return null;
			var co = new Coroutine { _owner = owner, _routine = routine };
			Coroutines.Add(co);
			Advance(co);
			return co;
		}

		/// <summary>Runs the coroutine to its next yield: null waits a frame, WaitForSeconds scaled seconds.</summary>
		static void Advance(Coroutine co)
		{
			bool more;
			try { more = co._routine.MoveNext(); }
			catch (Exception e) { Report(e); more = false; }
			if (!more)
			{
				Coroutines.Remove(co);
				return;
			}
			co._frame = Frame + 1;
			co._time = co._routine.Current is WaitForSeconds w ? Time.Now + w._seconds : 0;
		}

		/// <summary>
		/// The method of that name on the runtime type or the nearest base type declaring it, any
		/// access. An exception in the script is reported and the frame goes on, as in the engine.
		/// </summary>
		internal static object Call(MonoBehaviour mb, string name, object arg = null)
		{
			MethodInfo m = Find(mb.GetType(), name);
			if (m == null) return null;
			try { return m.Invoke(mb, m.GetParameters().Length == 0 ? null : new[] { arg }); }
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		internal static MethodInfo Find(Type type, string name)
		{
			if (methods.TryGetValue((type, name), out MethodInfo found)) return found;
			for (Type t = type; found == null && t != typeof(MonoBehaviour) && t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1)
					{
						found = m;
						break;
					}
			methods[(type, name)] = found;
			return found;
		}

		static void Report(Exception e)
		{
			if (reported.Add(e.GetType() + e.StackTrace))
				Console.Error.WriteLine(e);
		}
	}

	public static class Time
	{
		internal static double _time, _fixedTime;
		internal static float _deltaTime;
		internal static bool _inFixed;

		internal static double Now { get { return _inFixed ? _fixedTime : _time; } }

		/// <summary>Scaled seconds; inside FixedUpdate the time of the fixed step.</summary>
		public static float time { get { return (float)Now; } }
		public static float deltaTime { get { return _inFixed ? fixedDeltaTime : _deltaTime; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float fixedTime { get { return (float)_fixedTime; } }
		public static float timeScale = 1f;
	}
}
