// Part of the Unity engine stand-in: components and scripts (replaces Component, Behaviour, MonoBehaviour).
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject _gameObject;

		public GameObject gameObject { get { return _gameObject; } }
		public Transform transform { get { return _gameObject.transform; } }
		public string tag { get { return _gameObject.tag; } }
		public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
		public Collider collider { get { return _gameObject.collider; } }

		public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
		public T GetComponentInChildren<T>() where T : Component { return _gameObject.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) where T : Component { return _gameObject.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { _gameObject.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool _enabled = true;

		public bool enabled
		{
			get { return _enabled; }
			set
			{
				if (value == _enabled) return;
				_enabled = value;
				if (this is MonoBehaviour mb && mb._awoken && !mb._destroyed && gameObject.activeInHierarchy)
				{
					if (value) Host.Wake(mb);
					else Host.Disable(mb, false);
				}
			}
		}
	}

	/// <summary>
	/// Scripts. Messages (Awake, Start, Update, ...), Invoke and named coroutines find their
	/// method by name on the runtime type or a base type, private ones included.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool _awoken, _onEnabled, _started;

		public void Invoke(string methodName, float time) { Host.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Host.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke(string methodName) { Host.Invokes.RemoveAll(i => ReferenceEquals(i.Owner, this) && i.Name == methodName); }
		public bool IsInvoking(string methodName) { return Host.Invokes.Exists(i => ReferenceEquals(i.Owner, this) && i.Name == methodName); }

		/// <summary>Runs to the first yield at once, the rest after the frames' Updates.</summary>
		public Coroutine StartCoroutine(IEnumerator routine) { return Host.StartCoroutine(this, routine); }

		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			return Host.StartCoroutine(this, Host.Call(this, methodName, value) as IEnumerator);
		}
	}

	public sealed class WaitForSeconds
	{
		internal float _seconds;
		public WaitForSeconds(float seconds) { _seconds = seconds; }
	}

	public sealed class Coroutine
	{
		internal IEnumerator _routine;
		internal MonoBehaviour _owner;
		internal int _frame;
		internal double _time;
	}
}
