// Plug-in stand-in: replaces the object pool extensions. A pool per prefab keeps inactive
// instances for reuse.
using System.Collections.Generic;
using UnityEngine;

public static class ObjectPoolExtensions
{
	static Dictionary<Component, List<Component>> _free = new Dictionary<Component, List<Component>>();
	static Dictionary<Component, Component> _prefabOf = new Dictionary<Component, Component>();

	/// <summary>Makes the prefab's pool with initialPoolSize inactive instances, once.</summary>
	public static void CreatePool<T>(this T prefab, int initialPoolSize) where T : Component
	{
		if (_free.ContainsKey(prefab)) return;
		List<Component> free = _free[prefab] = new List<Component>();
		for (int i = 0; i < initialPoolSize; i++)
		{
			T obj = Make(prefab);
			obj.gameObject.SetActive(false);
			free.Add(obj);
		}
	}

	/// <summary>A free instance of prefab, or a new one, active at position.</summary>
	public static T Spawn<T>(this T prefab, Vector3 position) where T : Component
	{
		List<Component> free;
		if (!_free.TryGetValue(prefab, out free)) free = _free[prefab] = new List<Component>();
		free.RemoveAll(c => c == null);
		T obj;
		if (free.Count > 0)
		{
			obj = (T)free[free.Count - 1];
			free.RemoveAt(free.Count - 1);
		}
		else
		{
			obj = Make(prefab);
		}
		obj.transform.position = position;
		obj.gameObject.SetActive(true);
		return obj;
	}

	/// <summary>Deactivates obj back into its pool; an object from no pool is destroyed.</summary>
	public static void Recycle<T>(this T obj) where T : Component
	{
		Component prefab;
		if (!_prefabOf.TryGetValue(obj, out prefab))
		{
			Object.Destroy(obj.gameObject);
			return;
		}
		List<Component> free = _free[prefab];
		if (free.Contains(obj)) return;
		obj.gameObject.SetActive(false);
		free.Add(obj);
	}

	static T Make<T>(T prefab) where T : Component
	{
		T obj = (T)Object.Instantiate(prefab);
		_prefabOf[obj] = prefab;
		return obj;
	}
}
