/*
 * A one-shot bootstrap that waits for the splash screen's loading-details animation, then starts
 * the main scene. It first activates an optional prefab loader, then loads scene index 1
 * asynchronously at high background priority. Once the load is done it restores normal priority
 * and destroys itself. LevelLoadProgress reports 0 before the start, the operation's progress
 * during the load, and 1 after OnDestroy clears the operation.
 */
using ZensaLor;
using System.Collections;
using UnityEngine;

public class MainLevelLoader : MonoBehaviour {
	
	public SkynetMultiLevelGameObjectManager _skynetPrefabLoader_Main;
	
	private static AsyncOperation _loadLevelOperation;
	private static bool _hasStarted = false;
	
	public static float LevelLoadProgress {
		// After OnDestroy nulls the operation, _hasStarted stays true, so progress reads 1 rather
		// than dropping back to 0.
		get { return _loadLevelOperation != null ? _loadLevelOperation.progress : (_hasStarted ? 1f : 0f); }
	}
	
	private void Awake() {
		SplashScreenManager.OnLoadingDetailsAnimateInComplete += SplashScreenManager_OnLoadingDetailsAnimateInComplete;
	}
	
	private void SplashScreenManager_OnLoadingDetailsAnimateInComplete() {
		// Unsubscribing first keeps a later firing of the event from starting a second load.
		SplashScreenManager.OnLoadingDetailsAnimateInComplete -= SplashScreenManager_OnLoadingDetailsAnimateInComplete;
		LoadSkynetPrefabLoader_Main();
		LoadMainLevel();
	}
	
	private void LoadSkynetPrefabLoader_Main() {
		if(_skynetPrefabLoader_Main != null) {
			Log.Debug(this, "Initializing {0} before loading main level", _skynetPrefabLoader_Main.name);
			_skynetPrefabLoader_Main.gameObject.SetActive(true);
		}
	} 
	
	private void LoadMainLevel() {
		StartCoroutine(LoadMainLevelAsync());
	}
	
	private IEnumerator LoadMainLevelAsync() {
		_hasStarted = true;
		
		// High priority speeds up the background load while it runs and is set back to Normal once
		// the level is in.
		Application.backgroundLoadingPriority = ThreadPriority.High;
		Stopwatch sw = Stopwatch.StartNew();
		Log.Debug(this, "Loading main level (i.e. scene 1)");
		
		_loadLevelOperation = Application.LoadLevelAsync(1);
        yield return _loadLevelOperation;
		
		Log.Debug(this, "Loaded level at index 1 in {0} seconds", sw.GetElapsedTime(TimeType.RealTime));
		Application.backgroundLoadingPriority = ThreadPriority.Normal;
		
		Log.Debug(this, "Main level loaded, self destructing...");
		
		Destroy(gameObject);
	}
	
	private void OnDestroy() {
		_loadLevelOperation = null;
	}
	
}
