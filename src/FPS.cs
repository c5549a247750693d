/*
 * Shows the current frame rate in a UILabel, optionally followed by the loaded level index, last
 * index and level name, and tints it when the rate is low. Awake takes the label from the same
 * object if none is set. Start hides the object when there is no label, or when it is limited to
 * debug builds and this build is not one. Otherwise Start routes PerformanceManager's frame-rate
 * callback here, and OnDestroy removes it.
 */
using UnityEngine;

[RequireComponent(typeof(UILabel))]
[ExecuteInEditMode]
public class FPS : MonoBehaviour
{
	public UILabel _uiLabel;
	
	public bool _showLevelName = false;
	public float _frameRateLowTrigger = 40;
	public Color _frameRateLowColor = Color.red;
	public Color _frameRateOKColor = Color.white;
	public bool _onlyShowInDebugBuild = true;
	
	public void Awake()
	{
		if(_uiLabel == null) _uiLabel = GetComponent<UILabel>();
	}
	
	// Use this for initialization
	public void Start()
	{
		if(_uiLabel == null)
		{
			Log.Warning(this, "No UILabel found to output fps to");
			gameObject.SetActive(false);
			return;
		}
		
		if(_onlyShowInDebugBuild && !Debug.isDebugBuild)
		{
			gameObject.SetActive(false);
			return;
		}
		
		PerformanceManager.OnFrameRateUpdated = PerformanceManager_OnFrameRateUpdated;
	}
	
	void OnDestroy()
	{
		PerformanceManager.OnFrameRateUpdated -= PerformanceManager_OnFrameRateUpdated;
	}
	
	void PerformanceManager_OnFrameRateUpdated (float frameRateCurrent, float frameRateAverage)
	{
		if(_showLevelName)
		{
			_uiLabel.text = GetFrameRateString(frameRateCurrent) + string.Format(" - {0}/{1}: {2}", Application.loadedLevel, Application.levelCount - 1, Application.loadedLevelName);
		}
		else
		{
			_uiLabel.text = GetFrameRateString(frameRateCurrent);
		}
		
		Color frameRateColor = _frameRateOKColor;
		// With the default trigger of 40, a rate of 35 picks the low colour, while 40 or more
		// keeps the OK colour.
		if(frameRateCurrent < _frameRateLowTrigger) frameRateColor = _frameRateLowColor;
		
		if(_uiLabel.color != frameRateColor) _uiLabel.color = frameRateColor;
	}
	
	string GetFrameRateString(float frameRate)
	{
		return string.Format("{0:f2}/{1}fps - {2:f2}x - {3:f2}%", frameRate, PerformanceManager.TargetFrameRate, Time.timeScale,SingletonMonoBehaviour<GameStatus>.instance.Difficulty);
	}
}
