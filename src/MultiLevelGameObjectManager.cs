/*
 * Builds a set of prefab instances that survives scene loads, at most one per name. A static list
 * records the names of managers and prefabs already created. A manager whose own name is recorded
 * destroys itself. Otherwise it persists, creates only the prefabs whose names are unrecorded, and
 * then records its own name. Subclasses can change how each instance is set up by overriding
 * InstantiateAndConfigure.
 */
using System.Collections.Generic;
using UnityEngine;

public class MultiLevelGameObjectManager : MonoBehaviour {

	public GameObject[] _gameObjectPrefabs;
	private static bool _isFirstInstance;
	
	private static IList<string> _isLoadedRecord = new List<string>();
	
	void Awake() {
		if(!_isFirstInstance) {
			_isFirstInstance = true;
		}
		
		if(_isLoadedRecord.Contains(gameObject.name)) {
			Log.Warning(this, "An instance of {0} already exists from a previous scene, destroying the new instance to avoid conflicts", gameObject.name);
			Destroy(gameObject);
			return;
		}
		
		DontDestroyOnLoad(this);
		
		foreach(GameObject prefab in _gameObjectPrefabs) {
			// Names are shared across all managers, so a prefab already created by another manager
			// is skipped.
			if(!_isLoadedRecord.Contains(prefab.gameObject.name)) {
				_isLoadedRecord.Add(prefab.gameObject.name);
				InstantiateAndConfigure(prefab);
			}
		}
		
		_isLoadedRecord.Add(gameObject.name);
	}
	
	protected virtual GameObject InstantiateAndConfigure(GameObject prefab) {
		GameObject gameObject = (GameObject) Instantiate(prefab);
		// The "(Clone)" suffix is removed so later name checks match the prefab's name.
		gameObject.name = prefab.name;
		gameObject.transform.parent = transform;
		DontDestroyOnLoad(gameObject);
		return gameObject;
	}

}
