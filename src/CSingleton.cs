using UnityEngine;

public class CSingleton<T> : MonoBehaviour where T : MonoBehaviour {
  /// <summary>
  /// The first instance wins and persists across scenes; later copies destroy their whole
  /// GameObject.
  /// </summary>
  protected virtual void Awake() {
    if (Instance != null) {
      Destroy(this.gameObject);
      return;
    }
    
    Instance = this as T;
    DontDestroyOnLoad(Instance.gameObject);
  }
  
  public static T Instance { get; protected set; }
}

/// <summary>
/// The same persistent singleton under the name the match scripts use.
/// </summary>
public class CMonoSingleton<T> : CSingleton<T> where T : MonoBehaviour {
}
