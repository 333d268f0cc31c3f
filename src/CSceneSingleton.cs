/*
 * Lazily finds the scene's T component on first access, creating a named GameObject to host one if
 * none exists.
 */
using UnityEngine;

public class CSceneSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
	private static T _instance = null;
	private static object _lock = new object();

	public static T Instance
	{
		get
		{
			lock(_lock) 
			{
				if (_instance == null) {
					_instance = (T) FindObjectOfType(typeof(T));
					
					// With more than one T in the scene, the first one found is returned without
					// creating another.
					if ( FindObjectsOfType(typeof(T)).Length > 1 ) {
						return _instance;
					}
					
					if (_instance == null) {
						GameObject singleton = new GameObject();
						_instance = singleton.AddComponent<T>();
						singleton.name = "(SceneSingleton) " + typeof(T).ToString();
					}
				}
				
				return _instance;
			}
		}
	}
	public virtual void OnDestroy() {
		
	}
}
