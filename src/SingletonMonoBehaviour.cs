using UnityEngine;

/// <summary>
/// One instance of T, found in the scene or, for an ISkynetManager that allows it, created on first use.
/// </summary>
public class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour {
	
	private static T _instance;
	
	public static T instance {
		get {
			if(_instance == null) {
				_instance = (T)FindObjectOfType(typeof(T));
			}
			if(_instance == null && typeof(ISkynetManager).IsAssignableFrom(typeof(T))) {
				_instance = TryInstantiate();
			}
			return _instance;
		}
	}
	
	/// <summary>
	/// The new object stays inactive, so it does not awake, until the manager says it may exist.
	/// </summary>
	private static T TryInstantiate() {
		GameObject gameObject = new GameObject(typeof(T).Name);
		gameObject.SetActive(false);
		T component = gameObject.AddComponent<T>();
		ISkynetManager manager = (ISkynetManager)component;
		if(!manager.CanBeInstantiated) {
			DestroyImmediate(gameObject);
			return null;
		}
		manager.SetupPreInstantiation();
		DontDestroyOnLoad(gameObject);
		gameObject.SetActive(true);
		return component;
	}
	
	protected virtual void Awake() {
		if(_instance == null) {
			_instance = (T)(MonoBehaviour)this;
		}
	}
}
