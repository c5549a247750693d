using System;
using UnityEngine;

/// <summary>
/// The splash screen: its loading details animate in, then the game may load; the details show the
/// loading progress.
/// </summary>
public class SplashScreenManager : MonoBehaviour {
	
	public static Action OnLoadingDetailsAnimateInComplete;
	
	public UILabel _loadingDetails;
	public float _animateInDuration = 0.5f;
	
	private void Start() {
		_loadingDetails.transform.localScale = Vector3.zero;
		AbstractGoTween tween = _loadingDetails.transform.LocalScaleTo(_animateInDuration, Vector3.one, false, true, GoEaseType.BackOut);
		tween.setOnCompleteHandler(t => {
			Log.Debug(this, "Loading details animated in");
			ZensaLor.ActionUtils.TryCall(OnLoadingDetailsAnimateInComplete);
		});
	}
	
	private void Update() {
		_loadingDetails.text = MainLevelLoader.LevelLoadProgress.ToString("P0");
	}
}
